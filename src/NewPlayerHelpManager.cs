/*
 * Runs a scripted first-time tutorial. Each step shows one guide button and a billboard marker
 * over a real UI control. Pressing that button performs the control's own action and also starts a
 * coroutine, which waits briefly and then sets up the next step. Start picks where to begin from
 * PlayerPrefs keys, and the steps write and delete those keys so that a later launch resumes at
 * the mission or exploration stage. The steps share the helpBtn marker and find their target
 * panels by name, so each panel must already be open when its delay ends.
 */
using System.Collections;
using SelveLix;
using SelveLix.Data;
using UnityEngine;

public class NewPlayerHelpManager : MonoBehaviour
{
    public GameObject help5;
    /// <summary>
    /// Marker component taken from help5 in Start. Each step either pins it to a scene object
    /// through followPivot or moves it onto a target button.
    /// </summary>
    BillboardCtrl helpBtn;
    public UIButton btn1;
    public UIButton btn2;
    public UIButton btn3;
    public UIButton btn4;
    public UIButton btn5;
    public UIButton btn6;
    public UIButton btn7;
    public UIButton btn8;
    public UIButton btn9;
    public UIButton btn10;

    string helpStepCtrl;

    GovBuildingCtrl govBuildingCtrl;

    private NetClient client;



    /// <summary>
    /// Hides every guide button and stops the marker before any step runs, so only the chosen entry
    /// step's button becomes visible.
    /// </summary>
    void Start()
    {
        //试用传送门（2）  
        btn1.transform.localScale = Vector3.zero;
        //城堡回流界面
        btn2.transform.localScale = Vector3.zero;
        //升级界面一键升级按钮
        btn3.transform.localScale = Vector3.zero;
        //召唤师任务（任务快捷面板）
        btn4.transform.localScale = Vector3.zero;
        //召唤师任务（任务列表）
        btn5.transform.localScale = Vector3.zero;
        //召唤师任务（关闭列表界面）
        btn6.transform.localScale = Vector3.zero;
        //探险完善场景
        btn7.transform.localScale = Vector3.zero;
        //探险排行榜界面
        btn8.transform.localScale = Vector3.zero;
        //圣域培养UI
        btn9.transform.localScale = Vector3.zero;
        btn10.transform.localScale = Vector3.zero;
        helpBtn = help5.GetComponent<BillboardCtrl>();
        helpBtn.running = false;
        #region//地图上点击小游戏添加
        // Keys are checked in a fixed order: the little-game guide wins over the mission guide,
        // which wins over the exploration guide, and with none set the guide starts at the
        // government building. Example: if MISSIONHELP and NEXTEXPHELP both exist, only
        // MissionHelp4 runs.
        if (PlayerPrefs.HasKey("_SGAMEHELP"))
        {
            SgameHelp9();
        }
        #endregion
        #region//召唤师任务

        else if (PlayerPrefs.HasKey("MISSIONHELP"))
        {
            MissionHelp4();
        }
        #endregion
        #region//自动探险界面添加（一开始探险完后添加）
        else if (PlayerPrefs.HasKey("NEXTEXPHELP"))
        {

            pveExpHelp7();
        }
        #endregion
        #region//新手战斗

        else
        {
            GovHelp1();

        }
        #endregion
        // Assigned after the entry step, so no step reached straight from Start can use client. It
        // is first needed when the btn2 press reaches HelpCtrl3.
        client = SelveLixManager.Instance.Client;
    }
    void Update()
    {
    }

    //引导出现令头像出现在政厅门口 
    //1 政厅 领主的回归
    public void GovHelp1()
    {
        Debug.Log("GovHelp ()");
        // Written before the rest of the step, so a relaunch after this point resumes at the
        // mission step instead of repeating this one.
        PlayerPrefs.SetString("MISSIONHELP", "missionHelpCtrl");

        // Expects a scene object whose name is stored under GOVBUILDINGID; the marker then follows
        // that building.
        var obj = GameObject.Find(PlayerPrefs.GetString("GOVBUILDINGID"));
        helpBtn.followPivot = obj.gameObject.transform;
        helpBtn.running = true;

        govBuildingCtrl = obj.GetComponent<GovBuildingCtrl>();

        btn1.transform.localScale = new Vector3(0.01666667f, 0.01666667f, 0.01666667f);
        // Set replaces any earlier handler and Add appends, so a press first runs the building's
        // own handler and then HelpCtrl2 advances the guide.
        btn1.SetValueChangedDelegate(govBuildingCtrl.OnBuildingPressed);
        btn1.AddValueChangedDelegate(HelpCtrl2);


    }
    //2 打开城堡回流界面
    public void CityTwoBtnHelp2()
    {
        Debug.Log("CityTwoBtnHelp ()");
        var obj = GameObject.Find("city Two Btns Panel(Clone)");
        var script = obj.GetComponent<CityTwoBtnUICtrl>();

        btn2.transform.localScale = new Vector3(0.01666667f, 0.01666667f, 0.01666667f);
        btn2.SetValueChangedDelegate(script.OnRightBtnPressed);
        btn2.AddValueChangedDelegate(HelpCtrl3);

        // The marker is placed on the first right-side button, offset by -10 on z, and given scale
        // 60 so it shows again after the previous step shrank it to zero.
        helpBtn.transform.position = script.rightBtns[0].transform.position + new Vector3(0, 0, -10);
        helpBtn.gameObject.transform.localScale = new Vector3(60, 60, 60);
    }

    //3打开城堡升级界面
    void HelpCtrl2(IUIObject obj)
    {
        // Hides the finished step's button and the marker before the delay, so nothing stale is
        // shown while the castle panel opens.
        btn1.transform.localScale = Vector3.zero;
        helpBtn.running = false;
        helpBtn.gameObject.transform.localScale = Vector3.zero;
        StartCoroutine(HelpCtrl2());
    }
    IEnumerator HelpCtrl2()
    {
        yield return new WaitForSeconds(0.2f);
        CityTwoBtnHelp2();
    }
    


    /// <summary>
    /// Server response hook added in HelpCtrl3. On command 305 it removes itself, so later
    /// responses are ignored.
    /// </summary>
    private void OnResponse(int cmd, UJObject param)
    {
        if (cmd == 305)
        {
            //出现引导
            client.RemoveResponseListener(OnResponse);
            HelpCtrl3();

        }
    }


    public void UpgradeHelp3()
    {
        Debug.Log("UpgradeHelp3");
        // Takes whichever CityUpgradePanelCtrl is in the scene; one must be present when the
        // one-second delay ends.
        var script = FindObjectOfType(typeof(CityUpgradePanelCtrl)) as CityUpgradePanelCtrl;

        btn3.transform.localScale = new Vector3(0.01666667f, 0.01666667f, 0.01666667f);
        btn3.SetValueChangedDelegate(script.OnPressUpgrade);
        btn3.AddValueChangedDelegate(HelpCtrl4);
        helpBtn.transform.position = script.upgradeBtn.transform.position + new Vector3(0, 0, -10);
        helpBtn.gameObject.transform.localScale = new Vector3(60, 60, 60);
    }

    //4进入任务菜单界面
    void HelpCtrl3(IUIObject obj)
    {
        btn2.transform.localScale = Vector3.zero;
        helpBtn.running = false;
        helpBtn.gameObject.transform.localScale = Vector3.zero;
        // Subscribes before the delay so that a 305 response arriving during the upgrade step
        // reaches OnResponse.
        client.AddResponseListener(OnResponse);
        StartCoroutine(HelpCtrl3());
    }
    IEnumerator HelpCtrl3()
    {
        yield return new WaitForSeconds(1f);
        UpgradeHelp3();
    }


    public void MissionHelp4()
    {
        Debug.Log("MissionHelp4 ()");
        // Requires the quick menu panel clone to exist; its mission quick button is the target.
        var obj = GameObject.Find("quick menu panel(Clone)");
        var script = obj.GetComponent<QuickMenuPanelCtrl>();

        btn4.transform.localScale = new Vector3(0.01666667f, 0.01666667f, 0.01666667f);
        btn4.SetValueChangedDelegate(OpenMissionPanel);
        btn4.AddValueChangedDelegate(HelpCtrl5);
        helpBtn.transform.position = script.missionQuickBtn.transform.position + new Vector3(-15, 0, -10);
        // Pulls a marker that lands too far right back by 1200. Example: a button at x 1100
        // becomes 1085 after the -15 offset, exceeds 1000, and ends at -115.
        if (helpBtn.transform.position.x > 1000)
        {
            helpBtn.transform.position += new Vector3(-1200, 0, 0);
        }
        helpBtn.gameObject.transform.localScale = new Vector3(60, 60, 60);
    }

    //5打开任务界面
    void HelpCtrl4(IUIObject obj)
    {
        btn3.transform.localScale = Vector3.zero;
        helpBtn.running = false;
        helpBtn.gameObject.transform.localScale = Vector3.zero;
        StartCoroutine(HelpCtrl4());

    }
    void OpenMissionPanel(IUIObject obj)
    {
        ResourceLoader.Instance.GetObjectOf<MissionManagerPanelCtrl>().OpenSelf(0);
    }
    IEnumerator HelpCtrl4()
    {
        yield return new WaitForSeconds(1f);
        MissionHelp4();
    }


    void MissionBtnHelp5()
    {
        Debug.Log("MissionBtnHelp ()");

        // btn5 gets full scale but no handler; the step advances through a handler added to the
        // panel's own reward button.
        btn5.transform.localScale = Vector3.one;

        var obj = GameObject.Find("mission manager panel(Clone)");
        var script = obj.GetComponent<MissionManagerPanelCtrl>();
        var script2 = script.allTabCtrls[0].GetComponent<MissionMainTabCtrl>();

        // Added rather than set, so the reward button keeps its normal behaviour; HelpCtrl6
        // removes this handler again.
        script2.getRewardBtn.AddValueChangedDelegate(HelpCtrl6);

        helpBtn.transform.position = script2.getRewardBtn.transform.position + new Vector3(0, 0, -10);
        helpBtn.gameObject.transform.localScale = new Vector3(60, 60, 60);
    }

    //6关闭任务菜单
    void HelpCtrl5(IUIObject obj)
    {
        btn4.transform.localScale = Vector3.zero;
        helpBtn.running = false;
        helpBtn.gameObject.transform.localScale = Vector3.zero;
        StartCoroutine(HelpCtrl5());

        // Swapping the keys here means a relaunch skips the mission guide and starts at the
        // exploration step.
        PlayerPrefs.DeleteKey("MISSIONHELP");
        PlayerPrefs.SetString("NEXTEXPHELP", "nextExpHelp");

    }
    IEnumerator HelpCtrl5()
    {
        yield return new WaitForSeconds(1f);
        MissionBtnHelp5();
    }

    void MissionCloseBtn6()
    {
        Debug.Log("MissionCloseBtn6 ()");

        btn6.transform.localScale = Vector3.one;

        var obj = GameObject.Find("mission manager panel(Clone)");
        var script = obj.GetComponent<MissionManagerPanelCtrl>();

        // Same pattern as the reward button: the exit button keeps its normal handler, and
        // HelpCtrl7 removes itself after the first press.
        script.exitButton.AddValueChangedDelegate(HelpCtrl7);

        helpBtn.transform.position = script.exitButton.transform.position + new Vector3(0, 0, -10);
        helpBtn.gameObject.transform.localScale = new Vector3(60, 60, 60);
    }

    //引导空闲探险队 7
    void HelpCtrl6(IUIObject obj)
    {
        // Removing the handler from the panel button makes it fire once; otherwise every later
        // reward press would restart the close-button step.
        obj.RemoveValueChangedDelegate(HelpCtrl6);
        btn5.transform.localScale = Vector3.zero;
        helpBtn.running = false;
        helpBtn.gameObject.transform.localScale = Vector3.zero;
        StartCoroutine(HelpCtrl6());

    }
    IEnumerator HelpCtrl6()
    {
        yield return new WaitForSeconds(1f);
        MissionCloseBtn6();

    }



    //7开始探险播放动画，使用缩小精灵播放
    private void pveExpHelp7()
    {
        // Moves the whole guide 10 units along negative z each time this step runs.
        this.transform.position += new Vector3(0, 0, -10);
        Debug.Log("pveExpHelp7 ()");
        var obj = GameObject.Find("PVE Explore(Clone)");
        helpBtn.followPivot = obj.gameObject.transform;
        helpBtn.running = true;
        helpBtn.gameObject.transform.localScale = new Vector3(60, 60, 60);
        var script = obj.GetComponent<PVEExploreCtrl>();
        btn7.transform.localScale = new Vector3(0.01666667f, 0.01666667f, 0.01666667f);
        btn7.SetValueChangedDelegate(script.OnExplorePressed);
        btn7.AddValueChangedDelegate(HelpCtrl8);

        PlayerPrefs.SetString("_HELPCTRL8", "DLL");
    }

    void HelpCtrl7(IUIObject obj)
    {
        obj.RemoveValueChangedDelegate(HelpCtrl7);
        btn6.transform.localScale = Vector3.zero;
        helpBtn.gameObject.transform.localScale = Vector3.zero;
        helpBtn.running = false;
        StartCoroutine(HelpCtrl7());

    }
    IEnumerator HelpCtrl7()
    {
        yield return new WaitForSeconds(1f);
        pveExpHelp7();
    }



    //8打开探险结束界面，然后进入探险排行榜界面
    private void pveExpPanelHelp8()
    {
        Debug.Log("pveExpPanelHelp8 ()");
        var obj = GameObject.Find("PVE Explore Panel(Clone)");
        var script = obj.GetComponent<PVEExplorePanelCtrl>();
        // Disables the panel's mask and close buttons so the exploration result panel stays open
        // while the marker points at it.
        script.maskBtn.controlIsEnabled = false;
        script.closeBtn.controlIsEnabled = false;
        btn8.transform.localScale = Vector3.one;
        helpBtn.transform.localPosition = new Vector3(-200, -15, -3);

        helpBtn.gameObject.transform.localScale = new Vector3(60, 60, 60);
        StartCoroutine(_HelpCtrl8());

    }
    void HelpCtrl8(IUIObject obj)
    {
        btn7.transform.localScale = Vector3.zero;
        helpBtn.running = false;
        helpBtn.gameObject.transform.localScale = Vector3.zero;

        StartCoroutine(HelpCtrl8());
    }
    IEnumerator HelpCtrl8()
    {
        yield return new WaitForSeconds(0f);
        pveExpPanelHelp8();
    }
    IEnumerator _HelpCtrl8()
    {
        yield return new WaitForSeconds(5f);
        // Scales this object to zero, which also shrinks everything parented under it.
        this.gameObject.transform.localScale = Vector3.zero;
    }



    //圣域培养新手引导

    private void SgameHelp9()
    {
        Debug.Log("SgameHelp9 ()");

        var obj = GameObject.Find(PlayerPrefs.GetString("SGAMEBUILDINGID"));
        helpBtn.followPivot = obj.gameObject.transform;
        helpBtn.running = true;
        SGameBuildingCtrl sGameBuildingCtrl = obj.GetComponent<SGameBuildingCtrl>();

        btn9.transform.localScale = new Vector3(0.01666667f, 0.01666667f, 0.01666667f);
        btn9.SetValueChangedDelegate(sGameBuildingCtrl.OnBuildingPressed);
        btn9.AddValueChangedDelegate(HelpCtrl10);
        // Deleting _SGAMEHELP keeps this guide from running on the next Start. SGBEGIN is not read
        // in this class.
        PlayerPrefs.DeleteKey("_SGAMEHELP");
        PlayerPrefs.SetString("SGBEGIN", "sgameBegin");
    }

    private void LittleGamePanelHelp10()
    {
        Debug.Log("LittleGamePanelHelp10 ()");

        Debug.Log("CityTwoBtnHelp ()");
        var obj = GameObject.Find("LittleGameEntrancePanel(Clone)");
        var script = obj.GetComponent<LittleGameEntrancePanel>();

        btn10.transform.localScale = new Vector3(0.01666667f, 0.01666667f, 0.01666667f);
        // Last step of this chain: only the panel's own SelectBtn1 handler is set, so no further
        // guide step follows.
        btn10.SetValueChangedDelegate(script.SelectBtn1);

        helpBtn.transform.position = script.selectBtn[0].transform.position + new Vector3(0, 0, -10);
        helpBtn.gameObject.transform.localScale = new Vector3(60, 60, 60);

    }

    void HelpCtrl10(IUIObject obj)
    {
        btn9.transform.localScale = Vector3.zero;
        helpBtn.running = false;
        helpBtn.gameObject.transform.localScale = Vector3.zero;
        StartCoroutine(HelpCtrl10());

    }
    IEnumerator HelpCtrl10()
    {
        yield return new WaitForSeconds(2f);
        LittleGamePanelHelp10();
    }
}
