/*
 * Start panel for the new-player guide, which swaps between groups of buttons and texts by scaling
 * them to zero or one. Init wires every button and shows the start group (command1, tiaoguo,
 * content1), or only command3 and content3 when NEWPLAYERHELPEND exists. tiaoguo swaps to the
 * confirm group (command2, quxiao, content2) and quxiao swaps back, while command1 hides the panel
 * and spawns helpPrefab.
 */
using UnityEngine;
public class NewPlayerHelpPanel : AbstractBasePanelCtrl
{
    public UIButton command1;
    public UIButton command2;
    public UIButton command3;
    public UIButton quxiao;
    public UIButton tiaoguo;
    public SpriteText content1;
    public SpriteText content2;
    public SpriteText content3;
    public GameObject helpPrefab;

    /// <summary>
    /// Left empty, so the base Awake does not run; the wiring happens in Init.
    /// </summary>
    protected override void Awake()
    {
        
    }

    public override void Init()
    {
        base.Init();
        command1.SetValueChangedDelegate(OnCommand1BtnPress);
        command2.SetValueChangedDelegate(OnCommand2BtnPress);
        command3.SetValueChangedDelegate(OnCommand3BtnPress);
        quxiao.SetValueChangedDelegate(OnQuXiaoBtnPress);
        tiaoguo.SetValueChangedDelegate(OnTiaoGuoBtnPress);

        if (PlayerPrefs.HasKey("NEWPLAYERHELPEND"))
        {
            SetScale(command2.transform, 0);
            SetScale(quxiao.transform, 0);
            SetScale(content2.transform, 0);

            SetScale(command1.transform, 0);
            SetScale(tiaoguo.transform, 0);
            SetScale(content1.transform, 0);

        }
        else
        {
            SetScale(command2.transform, 0);
            SetScale(command3.transform, 0);
            SetScale(quxiao.transform, 0);
            SetScale(content2.transform, 0);
            SetScale(content3.transform, 0);
        }
        
    }

    void OnCommand1BtnPress(IUIObject obj)
    {
        HidePanel();
 
        Instantiate(helpPrefab);
      print("jin ru xin shou zhi dao ");
     
    }
    void OnCommand2BtnPress(IUIObject obj)
    {
        HidePanel();
        print("//que ding tiao guo xin shou zhi dao ");
    }
    void OnCommand3BtnPress(IUIObject obj)
    {
        HidePanel();
        // Removing NEWPLAYERHELPEND makes the next Init show the start group again.
        PlayerPrefs.DeleteKey("NEWPLAYERHELPEND");
        print("//yin dao jie shu ");
    }
    void OnTiaoGuoBtnPress(IUIObject obj)
    {
        SetScale(command1.transform, 0);
        SetScale(tiaoguo.transform, 0);
        SetScale(content1.transform, 0);

        SetScale(command2.transform, 1);
        SetScale(quxiao.transform, 1);
        SetScale(content2.transform, 1);
    }
    void OnQuXiaoBtnPress(IUIObject obj)
    {
        SetScale(command2.transform, 0);
        SetScale(quxiao.transform, 0);
        SetScale(content2.transform, 0);

        SetScale(command1.transform, 1);
        SetScale(tiaoguo.transform, 1);
        SetScale(content1.transform, 1);
    }

    /// <summary>
    /// Only 0 and 1 change the scale; any other value leaves the transform as it is.
    /// </summary>
    void SetScale(Transform trf, int v)
    {
        if (v == 0)
        {
            trf.localScale = Vector3.zero;
        }
        else if (v == 1)
        {
            trf.localScale = Vector3.one;
        }
    }

    protected override UIPanelBase GetBasePanel()
    {
        // Returns the UIPanelBase on the first child, so the panel needs at least one child
        // carrying one.
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    public override void HidePanel()
    {
        base.HidePanel();
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
    }
}
