/*
 * Story dialog panel: ShowDialog stores a PVEDialog and shows the speaker icon, name and
 * background that match its align value. It then types the text one character at a time and
 * reveals the yes and no buttons only after typing ends, and only if their labels are set.
 * Pressing yes or no runs the comma-separated ids in yesActId or noActId: negative ids open
 * another dialog by their absolute value, and the rest activate a LevelActionGroup from the
 * scene's BehaviorCtrl. If no next dialog opens, the panel closes and a paused battle is set
 * running again.
 */
using UnityEngine;
using System.Collections;
using SelveLix.Data;
using System;

public class PVEDialogPanelCtrl : MonoBehaviour {
    public UIPanelBase contentPanel;
    public UIButton yesBtn;
    public UIButton noBtn;
    public UIButton bgBtn;
    public SpriteText content;
    public Transform[] bgList;
    public Transform[] iconList;
    PVEDialog dialog;
    PVEBattleManager battleManager;
    float typeTime;

    void Awake()
    {
        battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
    }

    void Start()
    {
        yesBtn.SetValueChangedDelegate(OnPressYes);
        noBtn.SetValueChangedDelegate(OnPressNo);
        bgBtn.AddValueChangedDelegate(OnPressBg);
        // Buttons are hidden by zero scale; TypeText restores full scale.
        yesBtn.transform.localScale = Vector3.zero;
        noBtn.transform.localScale = Vector3.zero;
    }

    public void ShowDialog(PVEDialog dia)
    {
        dialog = dia;
        Init();
        contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }

    void Init()
    {
        typeTime = 0.05f;
        yesBtn.transform.localScale = Vector3.zero;
        noBtn.transform.localScale = Vector3.zero;

        // An empty label keeps the button's previous text, and that button stays hidden because
        // TypeText reveals only buttons with a label.
        if (!string.IsNullOrEmpty(dialog.yes))
        {
            yesBtn.Text = dialog.yes;
        }
        if (!string.IsNullOrEmpty(dialog.no))
        {
            noBtn.Text = dialog.no;
        }

        Texture2D icon = Resources.Load("general/icon/" + dialog.icon) as Texture2D;
        foreach(Transform t in iconList)
        {
            string[] arr = t.name.Split('_');
            // Align is the number after the last underscore of the object's name, so "icon_2"
            // gives 2; only entries whose number equals dialog.align get full scale, and all
            // others stay at zero.
            int align = Convert.ToInt32(arr[arr.Length - 1]);
            t.transform.localScale = Vector3.zero;
            if(align == dialog.align)
            {
                SimpleSprite s = t.FindChild("icon mask").GetComponent<SimpleSprite>();
                s.renderer.materials[0].mainTexture = icon;
                // A full 0..1 UV rect shows the whole loaded icon texture.
                s.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));

                SpriteText name = t.FindChild("name").GetComponent<SpriteText>();
                name.Text = dialog.genName;
                t.transform.localScale = Vector3.one;
            }
        }
        foreach(Transform bg in bgList)
        {
            string[] arr = bg.name.Split('_');
            int align = Convert.ToInt32(arr[arr.Length - 1]);
            bg.transform.localScale = Vector3.zero;
            if(align == dialog.align)
            {
                bg.transform.localScale = Vector3.one;
            }
        }

        StartCoroutine(TypeText());
    }

    IEnumerator TypeText()
    {
        int index = 0;
        float lastTime = 0f;
        content.Text = string.Empty;
        while(index < dialog.text.Length )
        {
            // Uses realtimeSinceStartup, which Time.timeScale does not affect. One character
            // appears per typeTime: at 0.05 a 40-character text takes about 2 seconds. The first
            // character shows at once because lastTime starts at 0.
            if(Time.realtimeSinceStartup > lastTime + typeTime)
            {
                lastTime = Time.realtimeSinceStartup;
                content.Text += dialog.text[index];
                index++;
            }
            yield return null;
        }
        if (!string.IsNullOrEmpty(dialog.yes))
        {
            yesBtn.transform.localScale = Vector3.one;
        }
        if (!string.IsNullOrEmpty(dialog.no))
        {
            noBtn.transform.localScale = Vector3.one;
        }
    }

    void OnPressBg(IUIObject obj)
    {
        // With an interval of zero, the check passes every frame, so the rest of the text appears
        // one character per frame.
        typeTime = 0f;
    }

    void OnPressYes(IUIObject obj)
    {
        TickAction(dialog.yesActId);
    }

    void OnPressNo(IUIObject obj)
    {
        TickAction(dialog.noActId);
    }

    void TickAction(string aids)
    {
        BehaviorCtrl ctrl = FindObjectOfType(typeof(BehaviorCtrl)) as BehaviorCtrl;
       
        bool close = true;
        // For example, "-3,5" opens dialog 3 and activates action group 5; empty pieces from ",,"
        // or an empty string are skipped.
        string[] arr = aids.Split(new char[] { ',' });
        foreach (string ac in arr)
        {
            if (string.IsNullOrEmpty(ac))
                continue;
            int actId = Convert.ToInt32(ac);
            //dialog
            if (actId < 0)
            {
                // A missing dialog only logs a warning and leaves close set, so the panel still
                // closes unless another id opened a dialog.
                PVEDialog el= battleManager.battle.GetDialogById(actId * -1);
                if(el == null)
                {
                    Debug.LogWarning("next dialog null " + actId + "/" + dialog.id);
                }
                else
                {
                    close = false;
                    ShowDialog(el);
                }
            }
            else
            {
                LevelActionGroup lag = ctrl.GetLevelActionGroupById(actId);
                if (lag != null)
                    lag.active = true;
            }
        }
         
         if(close)
         {
             CloseDialog();
         }

    }

    void CloseDialog()
    {
        // Only a paused battle is resumed, and OnBattleChanged tells listeners such as the medal
        // pickups; other states are left as they are.
        if (battleManager.state == PVEBattleManager.State.Pause)
        {
            battleManager.state = PVEBattleManager.State.Running;
            battleManager.OnBattleChanged();
        }
        contentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
    }
}
