/*
 * Drives the tab where a general is sent to search a stage. Server pushes arrive in UpdateContent:
 * the general list (id 511, sid 1) is stored and then the stage list is requested, and the stage
 * list (id 510) rebuilds the scroll list and reselects the item at lastSelectIndex. Selecting a
 * stage item calls OnStageChanged, which fills the detail panel and sets searchingState; Update
 * counts down while that state is 2. Both action buttons hold BTN_BEGIN or BTN_SPEED in their
 * Data, so their handlers branch on the current mode. Every refresh path stores lastSelectIndex
 * before asking the manager panel for the general list again, so the next stage list (id 510)
 * reselects the same stage.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class GeneralSearchTabCtrl : AbstractTabPanelCtrl
{
    public SpriteText mailPanelTitle;
   
    public CustomUIScrollList scrollListStages;
    public GameObject stagePrefab;

    /// <summary>
    /// Values stored in both buttons' Data: BTN_BEGIN while a stage can be started, BTN_SPEED while
    /// it is being searched. OnBeginBtnPressed and OnCancelBtnPressed switch on the literals 1 and
    /// 2 that match these values.
    /// </summary>
    private const int BTN_BEGIN = 1;
    private const int BTN_SPEED = 2;

    public SpriteText stageTitle;
    public SpriteText picStageInfo;
    public AttributeCompCtrl stageName;
    public AttributeCompCtrl searchTime;
    public SpriteText moneyForTheJourney;
    public IconAndContentCompCtrl costGold;
    public IconAndContentCompCtrl costCash;
    public Transform dispatchGenTransform;
    public SpriteText dispatchGen;
    public GeneralMyIconCtrl dispatchGenCtrl;
    public SpriteText searchGenCondition;
    /// <summary>
    /// OnStageChanged fills these by condition position, so the array needs at least as many
    /// entries as a stage's Conditon list.
    /// </summary>
    public SpriteText[] conditionDescs;
    public Transform conditionTransform;
    public GenSelectGenCompCtrl genSelectGenCompCtrl;
    public SpriteText bottomInfo;
    public UIButton cancelSearchBtn;
    public UIButton beginSearchBtn;
    public SpriteText curJadeLeft;
    public IconAndContentCompCtrl curJade;
    /// <summary>
    /// 1-准备派遣1-贮备状态
    /// 2-搜索中2-探索状态
    /// 3-派遣结束3-探索结束状态
    /// </summary>
    private int searchingState = 1;

    public const int LAST_TIME = 1;

    /// <summary>
    /// Generals offered for dispatch. PageNo is used as the index of the selected general in
    /// ItemList, not as a page number.
    /// </summary>
    private PageList<GeneralAttributeData> gensList;
    /// <summary>
    /// Read from managerPanelCtrl in ReleaseTabResource and again on message 511. Every server
    /// request from this tab goes through it.
    /// </summary>
    private GeneralManagerPanelCtrl generalManagerPanelCtrl;
    /// <summary>
    /// Countdown target for a stage being searched. Update compares it with the current time while
    /// searchingState is 2.
    /// </summary>
    private long searchingEndTime;
    /// <summary>
    /// Index of the stage item that message 510 reselects after rebuilding the list. It is set
    /// before each refresh request, and falls back to 0 when nothing is selected.
    /// </summary>
    private int lastSelectIndex = 0;
    
    /// <summary>
    /// Set when message 510 has to show a hidden manager panel. LateUpdate consumes it once to run
    /// the initial scroll instead of ScrollToItem.
    /// </summary>
    private bool firstRun = false;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnTabPanelChange()
    {
        base.OnTabPanelChange();
    }


    public override void  OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
    }
    
    protected override void ReleaseTabResource()
    {
        // Returns the tab to its idle state: drops the general list, blanks the general icons,
        // resets searchingState to 1 and reads the manager panel reference again.
        base.ReleaseTabResource();
        gensList = null;
        if (genSelectGenCompCtrl.attCompCtrl!=null)
        {
            genSelectGenCompCtrl.attCompCtrl.FlushContent(this, null);
        }
        genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this,null);
        dispatchGenCtrl.FlushContent(this,null);
        searchingState = 1;
        generalManagerPanelCtrl = managerPanelCtrl as GeneralManagerPanelCtrl;
    }

    public override void Init()
    {
        base.Init();
        mailPanelTitle.Text = I18NManager.Instance.GetProp("general.panel.0.title");

        stageTitle.Text = I18NManager.Instance.GetProp("gen.search.title");
        stageName.SetLeftText(I18NManager.Instance.GetProp("gen.search.stage.name"));
        searchTime.SetLeftText(I18NManager.Instance.GetProp("gen.search.stage.time"));
        moneyForTheJourney.Text = I18NManager.Instance.GetProp("gen.search.stage.costgold.left");
        dispatchGen.Text = I18NManager.Instance.GetProp("gen.search.stage.dispacthgen");
        searchGenCondition.Text = I18NManager.Instance.GetProp("gen.search.stage.info.cond");
        bottomInfo.Text = I18NManager.Instance.GetProp("gen.search.desc");
        cancelSearchBtn.Text = I18NManager.Instance.GetProp("gen.search.btn.cancel");
        genSelectGenCompCtrl.SetTitleText(I18NManager.Instance.GetProp("gen.search.select.dispacthgen"));
        curJadeLeft.Text = I18NManager.Instance.GetProp("gen.nowcash.left");
        // Initial jade display shows an amount of 0 with a 64x64 icon at UV index 12, the same
        // index used for the cash cost icon.
        ChangeUIEventArgs e = new ChangeUIEventArgs();
        e.Name = "[#000000]0";
        e.Attachment = new Dictionary<string, object>();
        e.Attachment["wh"] = new Vector2(64, 64);
        e.Attachment["pos"] = Util.GetUVByIndex(12);
        curJade.FlushContent(this, e);
        
        // Arrow presses in the general selector go to SelectGenPressedHander. Both action buttons
        // dispatch on the tag held in their Data.
        genSelectGenCompCtrl.SetBtnPressedHander(SelectGenPressedHander);
        beginSearchBtn.SetValueChangedDelegate(OnBeginBtnPressed);
        cancelSearchBtn.SetValueChangedDelegate(OnCancelBtnPressed);
    }

    void OnCancelBtnPressed(IUIObject uiObj)
    {
        // The tag is BTN_BEGIN or BTN_SPEED as set in OnStageChanged. In begin mode the cancel
        // button does nothing.
        int tag = (int)(((IEZDragDrop)uiObj).Data);
        switch (tag)
        {
            case 1:
                break;
            case 2:
                GeneralStageItemCtrl genItemCtrl = GetSelectStageItemCtrl();
                if (genItemCtrl == null)
                    return;
                // The selected stage item is passed to the confirm box as Data and comes back as
                // attr.Data in OnConfirmBoxCallBack.
                ConfirmBoxCtrl.Instance.OpenSelf(OnConfirmBoxCallBack, I18NManager.Instance.GetProp("gen.search.confirm.content"), new ChangeUIEventArgs(){Data = genItemCtrl});
                break;
        }
    }

    public void OnConfirmBoxCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack,
	out bool closePanel, ChangeUIEventArgs attr)
    {
        // Both out flags must be assigned on every path. Commands 1 and 2 close the box and drop
        // the callback; command 3 leaves the box open.
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            case 3:
                break;
            case 2:
                // attr is the ChangeUIEventArgs given to OpenSelf, so Data is the stage item that
                // was selected when cancel was pressed. Its Cgsid identifies the running search.
                GeneralStageItemCtrl itemCtrl = attr.Data as GeneralStageItemCtrl;
                generalManagerPanelCtrl.SendLoadCancelFunction(7,
                                                               itemCtrl.Data.Cgsid,
                                                               3);
                closePanel = destoryCallBack = true;
                break;
            case 1:
                closePanel = destoryCallBack = true;
                break;
        }
    }

    void OnBeginBtnPressed(IUIObject uiObj)
    {
        int tag = (int)(((IEZDragDrop)uiObj).Data);
        switch (tag)
        {
            case 1:
                // Begin mode needs a selected general, a selected stage, and enough gold and cash.
                // A missing selection only writes a debug log; a gold or cash shortfall returns
                // silently with no request sent.
                if (GetSelectGeneral() == null)
                {
                    Debug.Log("GetSelectGeneral is null");
                    return;
                }
                GeneralStageItemCtrl genItemCtrl = GetSelectStageItemCtrl();
                if (genItemCtrl == null)
                {
                    Debug.Log("GetSelectStageItemCtrl is null");
                    return;
                }
                CityResourceData cityResData = UserManager.Instance.CityResourceData;
                if (cityResData.GoldAmount < genItemCtrl.Data.NeedGold)
                    return;
                if (cityResData.CashAmount < genItemCtrl.Data.NeedCash)
                    return;
                generalManagerPanelCtrl.SendLoadBeginSearchGen(GetSelectGeneral().Id,genItemCtrl.Data.Id);
                break;
            case 2:
                // Speed mode opens the speed-up panel for the selected stage's Cgsid.
                // SpeedUpCallback handles the result.
                SpeedUpPanelCtrl speedUpPanelCtrl = ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>();
                ChangeUIEventArgs arg = SpeedUpPanelCtrl.CreateArgs(7,
                                                                    GetSelectStageItemCtrl().Data.Cgsid);
                speedUpPanelCtrl.OpenSelf(this, SpeedUpCallback, new ChangeUIEventArgs(), arg);
                break;
        }
    }

    public void SpeedUpCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack,
	out bool closePanel, ChangeUIEventArgs attr)
    {
        // Command 5 reloads city resources and the general list while keeping the current stage
        // selected. Command 8 hides the whole manager panel. Every other command leaves the
        // speed-up panel open.
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            case 5:
                UserManager.Instance.SendLoadCityResource();
                GeneralStageItemCtrl itemCtrl = GetSelectStageItemCtrl();
                if (itemCtrl == null)
                    lastSelectIndex = 0;
                else
                    lastSelectIndex = itemCtrl.ItemIndex;
                generalManagerPanelCtrl.SendLoadFreeGenList(1, UserManager.Instance.playerInfo.CityId,true);
                closePanel = destoryCallBack = true;
                break;
            case 8:
                managerPanelCtrl.HidePanel();
                closePanel = destoryCallBack = true;
                break;
            case 6:
                break;
            case 7:
                break;
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
        }
    }

    void SelectGenPressedHander(object sender, ChangeUIEventArgs args)
    {
        // The selector reports its arrow direction in args.Id. MoveSelectIndex turns the current
        // PageNo, that direction and the list count into the new index. Full info for the new
        // general is then requested with sid 2, and its reply (message 503) redraws the icon.
        int nextDir = args.Id;
        gensList.PageNo = Util.MoveSelectIndex(gensList.PageNo, nextDir, gensList.Count(), true);
        generalManagerPanelCtrl.SendLoadFullGeneralInfo(gensList.ItemList[gensList.PageNo].Id, 2);
    }

    void Update()
    {
        // Only state 2 ticks. State 1 shows a fixed duration, and state 3 already shows zero.
        switch (searchingState)
        {
            case 2:
                long endTime;
                // QuickJudgeTimeState reports whether searchingEndTime is still ahead and outputs
                // the remaining time. A negative remainder is shown as 0.
                bool timeIsLeft = Util.QuickJudgeTimeState( searchingEndTime,out endTime);

                searchTime.SetRightText("[#000000]" + DateTimeUtil.GetTimeStr(endTime < 0 ? 0 : endTime,
                                                                              DateTimeUtil.TIME_FORMAT_STYLE.
                                                                                  ENGLISH_COUNT_DOWN));
                // When the time runs out, the state switches to 3 so the countdown stops updating
                // and stays at zero.
                if (!timeIsLeft)
                {
                    searchingState = 3;
                    searchTime.SetRightText("[#000000]" + DateTimeUtil.GetTimeStr(0,
                                                                                  DateTimeUtil.TIME_FORMAT_STYLE.
                                                                                      ENGLISH_COUNT_DOWN));
                }
                break;
            case 3:
                break;
        }
    }
   
    /// <summary>
    /// Runs as the value-changed delegate of each stage's radio button, with the item itself in
    /// Data. It ignores the deselect event and redraws the detail panel for the newly selected
    /// stage.
    /// </summary>
    void OnStageChanged(IUIObject uiObj)
    {
      
        GeneralStageItemCtrl choosed = ((IEZDragDrop)uiObj).Data as GeneralStageItemCtrl;
        GenStageItemData data = choosed.Data;
        if (!choosed.CheckSelected())
            return;
        CityResourceData cityResData = UserManager.Instance.CityResourceData;

        ChangeUIEventArgs arg0;
        ChangeUIEventArgs arg2;
        // Enabled stages branch on StageState: 3 only zeroes the countdown, 2 shows the running
        // search, and any other value shows the setup view. Disabled stages take the else branch.
        if (data.IsEnableStage)
        {
            switch (data.StageState)
            {
                case 3:
                    searchingState = 3;
                    searchTime.SetRightText("[#000000]" + DateTimeUtil.GetTimeStr(0,
                                                                                  DateTimeUtil.TIME_FORMAT_STYLE.
                                                                                      ENGLISH_COUNT_DOWN));
                    break;
                case 2:
                    picStageInfo.Text = I18NManager.Instance.GetProp("gen.search.stage.info.searchstate");
                    stageName.SetRightText("[#000000]" + data.StageName);
                    arg0 = new ChangeUIEventArgs();
                    arg0.Data = data.GenAttData;
                    // In this state the dispatched general comes from the stage data, so the
                    // general selector is hidden.
                    dispatchGenCtrl.FlushContent(this, arg0);
                    genSelectGenCompCtrl.HideSelf(true);
                    arg2 = new ChangeUIEventArgs();
                    // During a search the costs are always shown in black. arg2 is reused for the
                    // cash line, with only its name and icon position changed.
                    arg2.Name = "[#000000]" + data.NeedGold;
                    arg2.Attachment = new Dictionary<string, object>();
                    arg2.Attachment["wh"] = new Vector2(64, 64);
                    arg2.Attachment["pos"] = Util.GetUVByIndex(10);
                    costGold.FlushContent(this, arg2);
                    // A cash cost of zero clears the cash line instead of showing 0.
                    if (data.NeedCash == 0)
                    {
                        costCash.ClearContent();
                    }
                    else
                    {
                        arg2.Attachment["pos"] = Util.GetUVByIndex(12);
                        arg2.Name = "[#000000]" + data.NeedCash;
                        costCash.FlushContent(this, arg2);
                    }
                    HideTransform(cancelSearchBtn.transform, false);
                    HideTransform(beginSearchBtn.transform, false);
                    beginSearchBtn.controlIsEnabled = true;
                    HideTransform(dispatchGenTransform, false);
                    HideTransform(conditionTransform, true);
                    beginSearchBtn.Text = I18NManager.Instance.GetProp("gen.search.btn.speed");
                    // Both buttons now hold BTN_SPEED: the begin button becomes speed-up and
                    // cancel becomes visible.
                    cancelSearchBtn.Data = beginSearchBtn.Data = BTN_SPEED;
                    searchingState = 2;
                    // An end time already in the past is replaced by now plus 1, so Update soon
                    // moves to state 3. For example, SearchingTime 100 at time 150 becomes 151.
                    if (data.SearchingTime < UserManager.GetCurTime())
                    {
                        searchingEndTime = UserManager.GetCurTime()+1;
                    }
                    else
                    {
                        searchingEndTime = data.SearchingTime;
                    }
                    break;
                default:
                    picStageInfo.Text = I18NManager.Instance.GetProp("gen.search.stage.info.title");
                    stageName.SetRightText("[#000000]" + data.StageName);
                    searchingState = 1;
                    searchTime.SetRightText("[#000000]" + DateTimeUtil.GetTimeStr(data.NeedSearchTime,
                                                                                  DateTimeUtil.TIME_FORMAT_STYLE.
                                                                                      ENGLISH_COUNT_DOWN));
                    arg2 = new ChangeUIEventArgs();
                    // A cost turns red ([#ff0000]) when the city holds less than required. For
                    // example, 80 gold against a NeedGold of 100 is shown in red.
                    arg2.Name = (cityResData.GoldAmount < data.NeedGold ? "[#ff0000]" : "[#000000]") + data.NeedGold;
                    arg2.Attachment = new Dictionary<string, object>();
                    arg2.Attachment["wh"] = new Vector2(64, 64);
                    arg2.Attachment["pos"] = Util.GetUVByIndex(10);
                    costGold.FlushContent(this, arg2);
                    if (data.NeedCash == 0)
                    {
                        costCash.ClearContent();
                    }
                    else
                    {
                        arg2.Name = (cityResData.Cash < data.NeedCash ? "[#ff0000]" : "[#000000]") + data.NeedCash;
                        arg2.Attachment["pos"] = Util.GetUVByIndex(12);
                        costCash.FlushContent(this, arg2);
                    }
                  
                    // With no generals, the begin button is hidden and a no-general text is shown.
                    // With one general the arrows are disabled; with more they are enabled. In
                    // both non-empty cases the first general is shown and its full info is
                    // requested with sid 2.
                    switch (gensList.ItemList.Count)
                    {
                        case 0:
                        genSelectGenCompCtrl.SetBtnLeftControl(false);
                        genSelectGenCompCtrl.SetBtnRightControl(false);
                        genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, null);
                        if (genSelectGenCompCtrl.attCompCtrl != null)
                        {
                            genSelectGenCompCtrl.attCompCtrl.FlushContent(this, null);
                        }
                        genSelectGenCompCtrl.SetNoGenShowText(I18NManager.Instance.GetProp("gen.search.select.nogen"));
                        HideTransform(beginSearchBtn.transform, true);
                            break;
                        case 1:
                            genSelectGenCompCtrl.SetBtnLeftControl(false);
                            genSelectGenCompCtrl.SetBtnRightControl(false);
                            genSelectGenCompCtrl.ClearNoGenShowText();
                            genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, new ChangeUIEventArgs(gensList.ItemList[0]));
                            HideTransform(beginSearchBtn.transform, false);
                            generalManagerPanelCtrl.SendLoadFullGeneralInfo(gensList.ItemList[0].Id, 2);
                            break;
                        default:
                            genSelectGenCompCtrl.SetBtnLeftControl(true);
                            genSelectGenCompCtrl.SetBtnRightControl(true);
                            genSelectGenCompCtrl.ClearNoGenShowText();
                            genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, new ChangeUIEventArgs(gensList.ItemList[0]));
                            HideTransform(beginSearchBtn.transform, false);
                            generalManagerPanelCtrl.SendLoadFullGeneralInfo(gensList.ItemList[0].Id, 2);
                            break;
                    }

                    genSelectGenCompCtrl.HideSelf(false);
                    beginSearchBtn.Text = I18NManager.Instance.GetProp("gen.search.btn.begin");
                    // BTN_BEGIN puts both button handlers into begin mode, and the cancel button
                    // is hidden.
                    cancelSearchBtn.Data = beginSearchBtn.Data = BTN_BEGIN;

                    HideTransform(cancelSearchBtn.transform, true);

                    HideTransform(dispatchGenTransform, true);
                    HideTransform(conditionTransform, false);
                    // The begin button is enabled only when it is visible and both gold and cash
                    // cover the stage cost.
                    if (!IsHideTransform(beginSearchBtn.transform))
                    {
                        if (cityResData.GoldAmount < data.NeedGold || cityResData.CashAmount < data.NeedCash)
                        {
                            beginSearchBtn.controlIsEnabled = false;
                        }
                        else
                        {
                            beginSearchBtn.controlIsEnabled = true;
                        }
                    }
                    // Condition i is written to conditionDescs[i]: Type1 1 in black, 2 in red. Any
                    // other value leaves that label as it was.
                    for (int i = 0; i < data.Conditon.Count; i++)
                    {
                        ConditonData<int, string> one = data.Conditon[i];
                        switch (one.Type1)
                        {
                            case 1:
                                conditionDescs[i].Text = "[#000000]" + one.Type2;
                                break;
                            case 2:
                                conditionDescs[i].Text = "[#ff0000]" + one.Type2;
                                break;
                        }
                    }
                    break;
            }
        }
        else
        {
            // A locked stage shows its cost and conditions but hides the general selector, the
            // dispatched general and both buttons, so it cannot be started.
            picStageInfo.Text = I18NManager.Instance.GetProp("gen.search.stage.info.title");
            stageName.SetRightText("[#000000]" + data.StageName);
            searchingState = 1;
            searchTime.SetRightText("[#000000]" + DateTimeUtil.GetTimeStr(data.NeedSearchTime,
                                                                          DateTimeUtil.TIME_FORMAT_STYLE.
                                                                              ENGLISH_COUNT_DOWN));
            arg2 = new ChangeUIEventArgs();
            arg2.Name = (cityResData.GoldAmount < data.NeedGold ? "[#ff0000]" : "[#000000]") + data.NeedGold;
            arg2.Attachment = new Dictionary<string, object>();
            arg2.Attachment["wh"] = new Vector2(64, 64);
            arg2.Attachment["pos"] = Util.GetUVByIndex(10);
            costGold.FlushContent(this, arg2);
            if (data.NeedCash == 0)
            {
                costCash.ClearContent();
            }
            else
            {
                arg2.Name = (cityResData.Cash < data.NeedCash ? "[#ff0000]" : "[#000000]") + data.NeedCash;
                arg2.Attachment["pos"] = Util.GetUVByIndex(12);
                costCash.FlushContent(this, arg2);
            }
        
            for (int i = 0; i < data.Conditon.Count; i++)
            {
                ConditonData<int, string> one = data.Conditon[i];
                switch (one.Type1)
                {
                    case 1:
                        conditionDescs[i].Text = "[#000000]" + one.Type2;
                        break;
                    case 2:
                        conditionDescs[i].Text = "[#ff0000]" + one.Type2;
                        break;
                }
            }
            genSelectGenCompCtrl.HideSelf(true);
            HideTransform(dispatchGenTransform, true);
            HideTransform(cancelSearchBtn.transform, true);
            HideTransform(beginSearchBtn.transform, true);
            HideTransform(conditionTransform, false);
        }
    }

    /// <summary>
    /// 加载内容做的事情
    /// </summary>
    /// <param name='sender'>
    /// Sender.
    /// </param>
    /// <param name='args'>
    /// Arguments.
    /// </param>
    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
    }

    /// <summary>
    /// 接受服务器广播,刷新面板内容做的事情
    /// </summary>
    /// <param name='sender'>
    /// Sender.
    /// </param>
    /// <param name='args'>
    /// Arguments.
    /// </param>
    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        // Branches on the message id. Messages 511 and 503 are handled only when their 'sid'
        // attachment is 1 and 2 respectively; 2 is the sid this tab passes to
        // SendLoadFullGeneralInfo.
        switch (args.Id)
        {
            case 510:
                PageList<GenStageItemData> page = args.Data as PageList<GenStageItemData>;
                List<GenStageItemData> stages = page.ItemList;
                // Rebuilds every stage item. Each item's position i is handed to it as its index,
                // which later feeds lastSelectIndex.
                scrollListStages.ClearList(true);
                for (int i = 0; i < stages.Count; i++)
                {
                    GameObject itemPrefab = CreateStateItem(stages[i], i);
                    scrollListStages.AddItem(itemPrefab);
                }

                CityResourceData cityResourceData = UserManager.Instance.CityResourceData;
                curJade.SetRightText("[#000000]" + cityResourceData.CashAmount);
                // lastSelectIndex must lie inside the new list. The item is selected without
                // force, so its change delegate stays attached.
                GeneralStageItemCtrl ctrl = 
                    scrollListStages.GetItem(lastSelectIndex).gameObject.GetComponent<GeneralStageItemCtrl>();
                ctrl.SetSelect( true, false );
                // The first list after opening shows the panel and leaves scrolling to LateUpdate.
                // Later refreshes scroll straight to the reselected item.
                if (!generalManagerPanelCtrl.IsShowing)
                {
                    generalManagerPanelCtrl.ShowPanel();
                    firstRun = true;
                }

                if (!firstRun)
                {
                    scrollListStages.ScrollToItem(ctrl.GetCustomUIListItemContainer(), 0.1f);
                }
                break;
            case 511:
                if ((int)args.Attachment["sid"] != 1)
                    return;
                // The general list is stored before the stage list is requested, because
                // OnStageChanged reads gensList.
                gensList = args.Data as PageList<GeneralAttributeData>;
                generalManagerPanelCtrl = managerPanelCtrl as GeneralManagerPanelCtrl;
                generalManagerPanelCtrl.SendLoadStagesList();
                break;
            case 503:
                if ((int)args.Attachment["sid"] != 2)
                    return;
                GeneralInfo info = args.Data as GeneralInfo;
                // Fills the selector's icon, and its attribute panel when present, with the full
                // data of the general requested by SelectGenPressedHander or OnStageChanged.
                genSelectGenCompCtrl.genMyIconCtrl.FlushContent(this, new ChangeUIEventArgs(info.AttData));
                if (genSelectGenCompCtrl.attCompCtrl != null)
                {
                    genSelectGenCompCtrl.attCompCtrl.FlushContent(this, new ChangeUIEventArgs(info.AttData));
                }
                break;
            case 514:
                GeneralAttributeData genera = args.Data as GeneralAttributeData;
                BubblePanelCtrl bubbleCtrl = BubblePanelCtrl.Instance();
                // Message 514 opens a bubble tip showing the general's avatar, loaded from
                // Resources under general/icon/, and the general's name. Its command 5 is handled
                // in BubblePanelCallback.
                Texture2D iconTexture = Resources.Load("general/icon/" + genera.Avata) as Texture2D;
                ChangeUIEventArgs arg0 = BubblePanelCtrl.CreateArgs(
                    string.Format(I18NManager.Instance.GetProp("bubble.tip.search.text"), UserManager.Instance.playerInfo.Switch3),
                    I18NManager.Instance.GetProp("bubble.tip.search.btn"),
                    iconTexture,
                    genera.Name);
                bubbleCtrl.OpenSelf(this, BubblePanelCallback, null, arg0);
                break;
            case 1401:
                // Message 1401 reloads the general list while remembering the selected stage.
                GeneralStageItemCtrl genItemCtrl = GetSelectStageItemCtrl();
                if (genItemCtrl == null)
                    lastSelectIndex = 0;
                else
                    lastSelectIndex = genItemCtrl.ItemIndex;
                generalManagerPanelCtrl.SendLoadFreeGenList(1, UserManager.Instance.playerInfo.CityId,true);
                break;
        }
    }


    public void BubblePanelCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack,
	out bool closePanel, ChangeUIEventArgs attr)
    {
        destoryCallBack = closePanel = false;
        switch (callBackCMD)
        {
            // Command 5 closes the bubble and reloads the list the same way message 1401 does.
            // Other commands leave the bubble open.
            case 5:
                destoryCallBack = closePanel = true;
                GeneralStageItemCtrl genItemCtrl = GetSelectStageItemCtrl();
                if (genItemCtrl == null)
                    lastSelectIndex = 0;
                else
                    lastSelectIndex = genItemCtrl.ItemIndex;
                generalManagerPanelCtrl.SendLoadFreeGenList(1, UserManager.Instance.playerInfo.CityId,true);
                break;
        }
    }

    /// <summary>
    /// 状态到时执行
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void OnTimeEndHandler(object sender, ChangeUIEventArgs args)
    {
        GeneralStageItemCtrl genItemCtrl = GetSelectStageItemCtrl();
        if (genItemCtrl == null)
            lastSelectIndex = 0;
        else
            lastSelectIndex = genItemCtrl.ItemIndex;
        // Passes false as the last argument, where the other refresh paths pass true.
        generalManagerPanelCtrl.SendLoadFreeGenList(1, UserManager.Instance.playerInfo.CityId, false);

    }

    public GameObject CreateStateItem(GenStageItemData data, int index)
    {
        // Builds one stage item from the prefab. The SendDelegate and the 'timeEnd' entry are the
        // values GeneralStageItemCtrl.UpdateItem reads, and arg.Id is read there as the item's
        // index.
        GameObject obj = Instantiate(stagePrefab) as GameObject;
        GeneralStageItemCtrl genItemCtrl = obj.GetComponent<GeneralStageItemCtrl>();
        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Id = index;
        arg.Data = data;
        arg.SendDelegate = new EZValueChangedDelegate(OnStageChanged);
        arg.Attachment = new Dictionary<string, object>();
        arg.Attachment["timeEnd"] =(Util.UIEventHandler) OnTimeEndHandler;
        genItemCtrl.InitItem(this, arg);
        return obj;
    }

    private GeneralStageItemCtrl GetSelectStageItemCtrl()
    {
        // Returns the first item whose radio button is on, or null when the list is empty or
        // nothing is selected.
        for (int i = 0; i < scrollListStages.Count; i++)
        {
            IUIListObject item = scrollListStages.GetItem(i);
            GeneralStageItemCtrl genItemCtrl = item.gameObject.GetComponent<GeneralStageItemCtrl>();
            if (genItemCtrl.CheckSelected())
            {
                return genItemCtrl;
            }
        }
        return null;
    }

    private GeneralAttributeData GetSelectGeneral()
    {
        // Range check on PageNo. With an empty list Count() is 0, so every PageNo fails the check
        // and null is returned.
        if (gensList.PageNo < 0 || gensList.PageNo > gensList.Count() - 1)
            return null;
        return gensList.ItemList[gensList.PageNo];
    }

    private void LateUpdate()
    {
        // Runs once after message 510 first shows the panel. It jumps to scroll position 0.003
        // right away; two frames later BugScrollInit moves to 0.001 and repositions the items.
        if (firstRun == true)
        {
            StartCoroutine(BugScrollInit());
            scrollListStages.ScrollListTo(0.003f);
            firstRun = false;
        }
    }

    public IEnumerator BugScrollInit()
    {
        // Each yield waits one frame.
        yield return null;
        yield return null;
        scrollListStages.ScrollListTo(0.001f);
        scrollListStages.RepositionItems();
    }
}
