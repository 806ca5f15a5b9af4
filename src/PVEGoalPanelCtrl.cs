using UnityEngine;
using System.Collections.Generic;
using SelveLix.Data;
using System;

public class PVEGoalPanelCtrl : MonoBehaviour {
    public GameObject itemPrefab;
    public UIPanel conPanel;
    public UIButton openTipBtn; 
    public SpriteText[] bigTitles;

    public UIButton bg;
    public UIPanel tipPanel;
    public UIButton openConBtn;
    public PackedSprite stateAni;

    public List<PVEGoal> goalList;

    PVEBattleManager battleManager;

    void Awake()
    {
        battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
    }

    void Start()
    {
        openTipBtn.SetValueChangedDelegate(OnPressOpenTip);
        openConBtn.SetValueChangedDelegate(OnPressOpenCon);
    }


    public void Init()
    {
        goalList = new List<PVEGoal>();
        // Each step logs its exception instead of rethrowing it, so a failure here leaves goalList
        // partly filled but still lets Reload run.
        try {
        foreach (PVEGoal p in battleManager.battle.goalList)
        {
            if (p.state == PVEGoal.ST_TODO || p.state == PVEGoal.ST_DONE)
            {
                goalList.Add(p);
            }
        }
        } catch (Exception ex) {
            Debug.Log("Error!!!>>>Class PVEGoalPanelCtrl function Init line 36 " + ex.ToString());
        }
        try {
            Reload();
        } catch(Exception ex) {
            Debug.Log("Error!!!>>>Class PVEGoalPanelCtrl function Init line 46 " + ex.ToString());
        }
    }

    public void ChangeState(PVEGoal goal)
    {
        bool exist = false;
        foreach (PVEGoal p in goalList)
        {
            if (p.id == goal.id)
            {
                exist = true;
                // A SUCC goal stays in goalList and is still listed by type; only ST_DONE goals
                // get the strike line in CreateItem.
                goal.state = PVEGoal.SUCC;
                stateAni.PlayAnim("shine");
                Debug.Log("ccc b");
            }
        }
        if (!exist)
        {
            goal.state = PVEGoal.ST_TODO;
            goalList.Add(goal);
            stateAni.PlayAnim("shine");
            Debug.Log("ccc a");
        }
        Reload();
    }

    public void Reload()
    {
        foreach(SpriteText bt in bigTitles)
        {
            Util.Clear(bt.transform, true);
        }
        // GetValidTitle hides every title first; CreateGoalList re-enables only the titles that
        // have goals.
        List<SpriteText> validTitles = GetValidTitle();
        foreach (SpriteText vt in validTitles)
        {
            CreateGoalList(vt);
        }
        PositionItems(validTitles);
    }

    void PositionItems(List<SpriteText> validTitles)
    {
        float height = 22;
        int pTitCount = 0;
        for (int i = 0; i < validTitles.Count; i++)
        {
            SpriteText t = validTitles[i];
            ResizeBGPic(pTitCount + 1, height);
            t.transform.localPosition = new Vector3(-103, 67 + pTitCount * height * -1, 0);
            
            int j = 0;
            foreach(Transform it in t.transform)
            {
                // Inactive children take no row and do not grow the background.
                if (!it.gameObject.active)
                    continue;
                pTitCount++;
                ResizeBGPic(pTitCount + 1, height);
                it.localPosition = new Vector3(21, (j++ + 1) * height * -1, 0);
            }
            pTitCount++;
        }
    }

    void ResizeBGPic(int line, float width)
    {
        float height = line * width + width * 1;
        float offY = line * width / 2 * -1;
        UIButton b = bg.GetComponent<UIButton>();
        b.SetOffset(Vector3.up * offY);
        b.Setup(225, height);
        b.InitUVs();
        b.Unclip();
        
        openTipBtn.SetOffset(Vector3.up * offY);
        openTipBtn.UpdateCollider();
        BoxCollider collider = openTipBtn.GetComponent<BoxCollider>();
        // The collider is resized by hand so the clickable area follows the grown background.
        collider.center = new Vector3(collider.center.x, offY, collider.center.z);
        collider.size = new Vector3(collider.size.x, height, collider.size.z);
    }

    void CreateGoalList(SpriteText bigTitle)
    {
        bigTitle.renderer.enabled = true;
        List<PVEGoal> goals = GetGoalListByType(GetBigTitleType(bigTitle));
        for (int j = 0; j < goals.Count; j++)
        {
            GameObject item = CreateItem(goals[j], j + 1);
            Util.AsChild(item.transform, bigTitle.transform);
        }
    }

    GameObject CreateItem(PVEGoal goal, int seq)
    {
        GameObject go = Instantiate(itemPrefab) as GameObject;
        SpriteText text = go.GetComponent<SpriteText>();
        // Seq 2 with goal text "Hold" gives "2.Hold"; numbering restarts at 1 under each title.
        text.Text = seq + "." + goal.text;
        if(goal.state == PVEGoal.ST_DONE)
        {
            go.transform.FindChild("line").renderer.enabled = true;
        }
        return go;
    }

    List<SpriteText> GetValidTitle()
    {
        List<SpriteText> validTitles = new List<SpriteText>();
        foreach (SpriteText bt in bigTitles)
        {
            bt.renderer.enabled = false;
            List<PVEGoal> goals = GetGoalListByType(GetBigTitleType(bt));
            if (goals.Count > 0)
            {
                validTitles.Add(bt);
            }
        }
        return validTitles;
    }

    int GetBigTitleType(SpriteText bt)
    {
        // Type comes from the second underscore-separated part of the title name, so "title_3"
        // gives 3; a name without an underscore or a number throws.
        return Convert.ToInt32(bt.name.Split('_')[1]);
    }

    List<PVEGoal> GetGoalListByType(int type)
    {
        List<PVEGoal> list = new List<PVEGoal>();
        foreach (PVEGoal goal in goalList)
        {
            if (goal.type == type)
            {
                list.Add(goal);
            }
        }
        return list;
    }

    void OnPressOpenTip(IUIObject obj)
    {
        Debug.Log("/// hide");
        stateAni.PlayAnim("normal");
        conPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
        tipPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }

    void OnPressOpenCon(IUIObject obj)
    {
        Debug.Log("/// open");
        stateAni.PlayAnim("normal");
        tipPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
        conPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }
}
