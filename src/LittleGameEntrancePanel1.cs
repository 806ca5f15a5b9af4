/*
 * A simpler mini-game entrance panel. The close and state buttons swap between the entrance and
 * state panels, the left and right arrows page through three state views, and each frame shows a
 * countdown while the building controller is in state 1. The building controller can be assigned
 * in the inspector; otherwise Update finds it in the scene.
 */
using UnityEngine;

public class LittleGameEntrancePanel1 : MonoBehaviour
{
    public UIButton      closeBtn;
    public UIButton      stateBtn;
    public UIButton      gameCenterBtn;
    public UIButton      UcCenterBtn;
    public UIButton      rightBtn;
    public UIButton      leftBtn;
    public UIButton[]    states;
    public UIButton[]    selectBtn;
    public UIButton[]    selectBtnSamsung;
    public int stateID = 1;
    public SpriteText countDownText;

    public UIPanel       littleGameEntrancepanel;
    public UIPanel       littleGameStatePanel;
    public UIButton        stateCloseBtn;

    /// <summary>
    /// If left unassigned, Update finds it in the scene on the first frame where one exists.
    /// </summary>
    public SGameBuildingCtrl       sGameBuildingCtrl;

    public void OpenSelf() {
        littleGameEntrancepanel.StartTransition(UIPanelManager.SHOW_MODE.SHOW_IMMEDIATE);
    }

    void Start ()
    {
        closeBtn.AddValueChangedDelegate(CloseBtn);
        stateBtn.AddValueChangedDelegate(StateBtn);
        // The game-center and Uc buttons are hidden by zero scale and get no handlers here.
        gameCenterBtn.transform.localScale = Vector3.zero;
        UcCenterBtn.transform.localScale = Vector3.zero;
        leftBtn.AddValueChangedDelegate(LeftBtn);
        rightBtn.AddValueChangedDelegate(RightBtn);
        stateCloseBtn.AddValueChangedDelegate(StateCloseBtn);

    }

    void Update()
    {
        if (sGameBuildingCtrl == null)
        {
            sGameBuildingCtrl = FindObjectOfType(typeof(SGameBuildingCtrl)) as SGameBuildingCtrl;
            // With no controller in the scene yet, the frame is skipped and the search is tried
            // again next frame.
            if (sGameBuildingCtrl == null)
                return;
        }
        // Only in State 1 is the countdown text refreshed, formatting TimeTick in the English
        // countdown style. In any other state, the text keeps its last value.
        if(sGameBuildingCtrl.State == 1)
        {
            countDownText.Text = DateTimeUtil.GetTimeStr( sGameBuildingCtrl.TimeTick,DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
        }

    }

    void CloseBtn(IUIObject obj)
    {
        littleGameEntrancepanel.StartTransition(UIPanelManager.SHOW_MODE.HIDE_IMMEDIATE);
    }

    /// <summary>
    /// Hides the entrance panel and shows the state panel; StateCloseBtn does the reverse.
    /// </summary>
    void StateBtn(IUIObject obj)
    {
        littleGameEntrancepanel.StartTransition(UIPanelManager.SHOW_MODE.HIDE_IMMEDIATE);
        littleGameStatePanel.StartTransition(UIPanelManager.SHOW_MODE.SHOW_IMMEDIATE);

    }
    
    void GameCenterbtn(IUIObject obj)
    {
    }
    
    void LeftBtn(IUIObject obj)
    {
        StateId(-1);
        ShowState();       
    }
    
    void RightBtn(IUIObject obj)
    {
        StateId(1);
        ShowState();
    }
    
    void StateCloseBtn(IUIObject obj)
    {
        littleGameStatePanel.StartTransition(UIPanelManager.SHOW_MODE.HIDE_IMMEDIATE);
        littleGameEntrancepanel.StartTransition(UIPanelManager.SHOW_MODE.SHOW_IMMEDIATE);
    }
    
    /// <summary>
    /// Wraps stateID within 1 to 3. For example, 1-1=0 becomes 3, and 3+1=4 becomes 1.
    /// </summary>
    void StateId(int i)
    {
        stateID += i;
        if (stateID > 3)
        {
            stateID = 1;       
        }
        if (stateID < 1)
        {
            stateID = 3;
        }
    }
    
    /// <summary>
    /// The selected page is placed at z -0.5 with full scale. The other two go to z 100 at zero
    /// scale. A stateID outside 1 to 3 matches no case and leaves the pages unchanged.
    /// </summary>
    void ShowState()
    {
        switch (stateID)
        {
        case 1:
            states[0].transform.localPosition = new Vector3(-145f,-23f,-0.5f);
            states[0].transform.localScale = Vector3.one;
            states[1].transform.localPosition = new Vector3(-145f,-23f,100f);
            states[1].transform.localScale = Vector3.zero;
            states[2].transform.localPosition = new Vector3(-145f,-23f,100f);
            states[2].transform.localScale = Vector3.zero;
            break;
        case 2:
            states[0].transform.localPosition = new Vector3(-145f,-23f,100f);
            states[0].transform.localScale = Vector3.zero;
            states[1].transform.localPosition = new Vector3(-145f,-23f,-0.5f);
            states[1].transform.localScale = Vector3.one;
            states[2].transform.localPosition = new Vector3(-145f,-23f,100f);
            states[2].transform.localScale = Vector3.zero;
            break;
        case 3:
            states[0].transform.localPosition = new Vector3(-145f,-23f,100f);
            states[0].transform.localScale = Vector3.zero;
            states[1].transform.localPosition = new Vector3(-145f,-23f,100f);
            states[1].transform.localScale = Vector3.zero;
            states[2].transform.localPosition = new Vector3(-145f,-23f,-0.5f);
            states[2].transform.localScale = Vector3.one;
            break;
        }
    }
}
