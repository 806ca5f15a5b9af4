/*
 * Provides the applicant approval tab of the league management window, plus a record that pairs a
 * created tab with its tab controller and the list item for one applicant. Applicant pages arrive
 * in UpdateContent with id 1715. Each item is built with OnSelectChanged as its radio delegate,
 * and the first item is selected without that delegate firing. The detail request then goes to the
 * scene's LeagueMapManager, whose reply fills the profile on the right. Pass and refuse act on the
 * selected item, and their success replies (1708, 1709) reload the same page.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#region 军团管理子类

/// <summary>
/// 动态页签控制数据
/// </summary>
public class DynamicTabCtrlData
{
    /// <summary>
    /// Index of the management function, used by LeagueManagePanelCtrl as the index into
    /// allTabCtrls; the values come from its POST_* arrays.
    /// </summary>
    private int tabCtrlFunctionIndex;

    /// <summary>
    /// Position among the tabs created for the current post; the same number picks the mount point
    /// in allTabPoint.
    /// </summary>
    private int listIndex;

    private UIPanelTab tab;

    private AbstractTabPanelCtrl tabCtrl;

    /// <summary>
    /// LeagueManagePanelCtrl uses this constructor and then fills each property.
    /// </summary>
    public DynamicTabCtrlData() { }
    public DynamicTabCtrlData(UIPanelTab tab, AbstractTabPanelCtrl tabCtrl, int tabCtrlFunctionIndex, int listIndex)
    {
        this.tab = tab;
        this.tabCtrl = tabCtrl;
        this.tabCtrlFunctionIndex = tabCtrlFunctionIndex;
        this.listIndex = listIndex;
    }


    public int ListIndex
    {
        get { return listIndex; }
        set { listIndex = value; }
    }

    public UIPanelTab Tab
    {
        get { return tab; }
        set { tab = value; }
    }

    public AbstractTabPanelCtrl TabCtrl
    {
        get { return tabCtrl; }
        set { tabCtrl = value; }
    }

    public int TabCtrlFunctionIndex
    {
        get { return tabCtrlFunctionIndex; }
        set { tabCtrlFunctionIndex = value; }
    }
}

/// <summary>
/// 申请玩家列表item
/// </summary>
public class LeagueManageApplicantListItemCtrl : AbstractCommonListItemCtrl
{
    #region 组件
    /// <summary>
    /// Radio button whose Data is set to this item in Init, so a change handler can get back to the
    /// item controller.
    /// </summary>
    public UIRadioBtn btn;
    public SpriteText cityName;
    public SpriteText index;
    public SpriteText level;
    #endregion

    /// <summary>
    /// Kept so that SetSelect can detach and reattach exactly the delegate that Init attached.
    /// </summary>
    private EZValueChangedDelegate OnSelectChangedFunction;

    protected LeagueMemberData data;

    public LeagueMemberData Data
    {
        get { return data; }
    }

    #region 继承

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        // args.Data must be a LeagueMemberData. The text lines below read its fields without a
        // null check.
        this.data = args.Data as LeagueMemberData;
        OnSelectChangedFunction = args.SendDelegate as EZValueChangedDelegate;

        btn.SetValueChangedDelegate(OnSelectChangedFunction);

        btn.Data = this;
        cityName.Text = "[#000000]" + data.CityName;
        // The shown number comes from ApplicantSortId in the data. The creator also passes an
        // index in args.Id, but this method does not read it.
        index.Text = string.Format(I18NManager.Instance.GetProp("lea.manage.app.item.index"), data.ApplicantSortId);
        level.Text = string.Format(I18NManager.Instance.GetProp("lea.manage.app.item.level"), data.Level);
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {

    }

    #endregion

    #region 辅助方法

    public bool CheckSelected()
    {
        // An item counts as selected exactly when its radio button's value is true.
        return btn.Value;
    }

    /// <summary>
    /// 选中当前ITEM
    /// </summary>
    public void SetSelect(bool isSelect, bool force)
    {
        // The force path detaches the change delegate while the value is set, so OnSelectChanged
        // is not run for this change. UpdateContent uses this when selecting the first item, then
        // requests that item's detail itself.
        if (force)
        {
            btn.RemoveValueChangedDelegate(OnSelectChangedFunction);
            btn.Value = isSelect;
            btn.SetValueChangedDelegate(OnSelectChangedFunction);
        }
        else
        {
            // Without force the delegate stays attached, so a change of the radio value reaches
            // OnSelectChanged as a normal selection.
            btn.Value = isSelect;
        }
    }

    #endregion

}

/// <summary>
/// 审批tabPanel
/// </summary>
public class LeagueManageApplicantPanelCtrl : AbstractTabPanelCtrl
{
    /// <summary>
    /// 军团管理主标题
    /// </summary>
    public SpriteText mainPanelTitle;
    /// <summary>
    /// 滚动列表控件
    /// </summary>
    public CustomUIScrollList scrollList;
    /// <summary>
    /// 申请人列表标题
    /// </summary>
    public SpriteText scrollistTitle;
    /// <summary>
    /// 列表翻页显示
    /// </summary>
    public SpriteText scrollPageShow;
    /// <summary>
    /// 列表左翻控制器
    /// </summary>
    public UIButton pageLeftArrowBtn;
    /// <summary>
    /// 列表右翻控制器
    /// </summary>
    public UIButton pageRightArrowBtn;
    /// <summary>
    /// 列表申请人item
    /// </summary>
    public GameObject listItemPrefab;
    /// <summary>
    /// 申请人公告通知提醒
    /// </summary>
    public SpriteText picLineLeagueMessage;
    /// <summary>
    /// 列表和详情tab显示or隐藏
    /// </summary>
    public Transform hideContentFlag;
    /// <summary>
    /// 无列表文字提示
    /// </summary>
    public SpriteText noContentShow;
    /// <summary>
    /// 用户Avatar规画图标
    /// </summary>
    public SimpleSprite memberAvatar;
    /// <summary>
    /// 用户Avatar上的等级
    /// </summary>
    public SpriteText memberAvatarLevel;
    /// <summary>
    /// 用户姓名名称头像上
    /// </summary>
    public SpriteText memberAvatarName;
    /// <summary>
    /// 用户姓名
    /// </summary>
    public AttributeCompCtrl playerNameAtt;
    /// <summary>
    /// 用户等级
    /// </summary>
    public AttributeCompCtrl cityLevelAtt;
    /// <summary>
    /// 用户矿场名次
    /// </summary>
    public AttributeCompCtrl playerHeroRankAtt;
    /// <summary>
    /// 用户战斗胜利次数
    /// </summary>
    public TextureAndContentCompCtrl playerCombatWin;
    /// <summary>
    /// 用户战斗失败次数
    /// </summary>
    public TextureAndContentCompCtrl playerCombatLose;
    /// <summary>
    /// 用户军团威望
    /// </summary>
    public AttributeCompCtrl playerPrestigeAtt;
    /// <summary>
    /// 批准通过按钮
    /// </summary>
    public UIButton btnPass;
    /// <summary>
    /// 批准不通过按钮
    /// </summary>
    public UIButton btnRefuse;

    /// <summary>
    /// The last applicant page received. The arrows and both success reloads read its PageNo, and
    /// ReleaseTabResource sets it back to null.
    /// </summary>
    private PageList<LeagueMemberData> listData;
    /// <summary>
    /// Assigned in Awake from the manager panel; every applicant list, pass and refuse request goes
    /// through it.
    /// </summary>
    private LeagueManagePanelCtrl leagueManagePanelCtrl;
    private LeagueMapManager leagueMapManager;
    /// <summary>
    /// The applicant whose detail reply is awaited. The reply handler drops replies for other
    /// cities.
    /// </summary>
    private LeagueMemberData pendingDetailMember;

    /// <summary>初始化面板</summary>
    public override void Init()
    {
        base.Init();
        this.mainPanelTitle.Text = I18NManager.Instance.GetProp("lea.manage.panel.2");
        pageLeftArrowBtn.SetValueChangedDelegate(OnLeftArrowButtonPressed);
        pageRightArrowBtn.SetValueChangedDelegate(OnRightArrowButtonPressed);
        this.picLineLeagueMessage.Text = I18NManager.Instance.GetProp("lea.manage.app.picline");
        this.scrollistTitle.Text = I18NManager.Instance.GetProp("lea.manage.app.list.title");
        this.playerNameAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.app.membername"));
        this.cityLevelAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.app.citylevel"));
        this.playerHeroRankAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.app.herorank"));
        // The lose counter gets its icon path at startup. The detail reply later sets that same
        // path again together with the count.
        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Data = "pvp/player bat result/" + 2;
        this.playerCombatLose.FlushContent(this, arg);
        this.playerPrestigeAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.app.prestige"));
        this.btnPass.Text = I18NManager.Instance.GetProp("lea.manage.app.pass.btn");
        btnPass.SetValueChangedDelegate(OnBtnPassPressed);
        this.btnRefuse.Text = I18NManager.Instance.GetProp("lea.manage.app.refuse.btn");
        btnRefuse.SetValueChangedDelegate(OnBtnRefusePressed);
    }

    #region 辅助方法

    private void OnBtnPassPressed(IUIObject uiObj)
    {
        // Does nothing when no item is selected. Otherwise it sends the applicant record's Id,
        // which is a different field from the CityId used for detail requests.
        LeagueMemberData itemData = this.GetSelectItem();
        if (itemData == null) return;

        leagueManagePanelCtrl.SendLoadApplicantPass(itemData.Id);
    }

    private void OnBtnRefusePressed(IUIObject uiObj)
    {
        LeagueMemberData itemData = this.GetSelectItem();
        if (itemData == null) return;

        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Data = itemData;

        // Asks for confirmation first. The selected record rides along in the callback args, so
        // the refusal goes to the applicant selected when the box opened, even if the selection
        // changes later.
        ConfirmBoxCtrl.Instance.OpenSelf(OnPressed, string.Format(I18NManager.Instance.GetProp("lea.manage.app.refuse.confirm"), itemData.CityName), arg);
    }

    private void OnPressed(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        // Both out flags default to false, so a callback value other than 1 or 2 keeps the box
        // open and the callback alive.
        destoryCallBack = closePanel = false;
        if (callBackCMD == 2)
        {
            // Value 2 closes the box and sends the refusal for the carried applicant; value 1 only
            // closes it.
            destoryCallBack = closePanel = true;
            LeagueMemberData itemData = attr.Data as LeagueMemberData;
            leagueManagePanelCtrl.SendLoadApplicantRefuse(itemData.Id);
        }
        //取消
        else if (callBackCMD == 1)
        {
            destoryCallBack = closePanel = true;
        }
    }

    public LeagueMemberData GetSelectItem()
    {
        // Walks the items in order and returns the data of the first one selected. Returns null
        // when the list is empty or nothing is selected.
        int leagueCount = scrollList.Count;
        for (int i = 0; i < leagueCount; i++)
        {
            LeagueManageApplicantListItemCtrl itemCtrl =
                scrollList.GetItem(i).gameObject.GetComponent<LeagueManageApplicantListItemCtrl>();
            if (itemCtrl.CheckSelected()) return itemCtrl.Data;
        }
        return null;
    }

    private int CalculateItemIndex(int pageNo, int index, int perPageSize)
    {
        // Pages count from 1 here. Page 2 with page size 10 and position 3 gives 10*(2-1)+3 = 13.
        return perPageSize * (pageNo - 1) + index;
    }

    public void ControlPage(int currentPage, int maxNum)
    {
        // Worked cases with maxNum 3: page 1 turns left off and right on; page 2 turns both on;
        // page 3 gives 3+1-3=1>0, so right turns off and left turns on. A maxNum of 1 or less
        // turns both off.
        if (maxNum <= 1)
            pageRightArrowBtn.controlIsEnabled = pageLeftArrowBtn.controlIsEnabled = false;
        else if (currentPage == 1)
        {
            pageLeftArrowBtn.controlIsEnabled = false;
            pageRightArrowBtn.controlIsEnabled = true;
        }
        else if (currentPage + 1 - maxNum > 0)
        {
            pageRightArrowBtn.controlIsEnabled = false;
            pageLeftArrowBtn.controlIsEnabled = true;
        }
        else
            pageRightArrowBtn.controlIsEnabled = pageLeftArrowBtn.controlIsEnabled = true;
    }

    private void OnLeftArrowButtonPressed(IUIObject uiObj)
    {
        // Requests the page next to the last one reported. Staying in range depends on ControlPage
        // having turned off the arrow at each end.
        int newPageNo = listData.PageNo - 1;
        leagueManagePanelCtrl.SendLoadApplicantList(newPageNo);
    }

    private void OnRightArrowButtonPressed(IUIObject uiObj)
    {
        int newPageNo = listData.PageNo + 1;
        leagueManagePanelCtrl.SendLoadApplicantList(newPageNo);
    }

    #endregion

    #region 继承

    #region 重写

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {

    }
    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        switch (args.Id)
        {
            case 1715:
                // The old items are removed before the new page replaces listData, so no item from
                // the previous page stays on screen.
                scrollList.ClearList(true);
                listData = args.Data as PageList<LeagueMemberData>;
                scrollPageShow.Text = string.Format(I18NManager.Instance.GetProp("lea.manage.app.list.page.format"), listData.PageNo, listData.PageCount);
                ControlPage(listData.PageNo, listData.PageCount);
                List<LeagueMemberData> listContent = listData.ItemList;

                for (int i = 0; i < listContent.Count; i++)
                {
                    // Each item is built with its position on the page and its overall index
                    // across pages.
                    GameObject item = CreateListItem(listContent[i], i, CalculateItemIndex(listData.PageNo, i, listData.PageSize));
                    scrollList.AddItem(item);
                }
                // A non-empty page shows the detail area, selects the first item with force and
                // requests that item's detail. An empty page hides the detail area and shows the
                // localized no-content text.
                if (scrollList.Count != 0)
                {
                    this.noContentShow.Text = string.Empty;
                    HideTransform(this.hideContentFlag, false);
                    // Reaches the item controller through the list container here, while
                    // GetSelectItem uses GetComponent on the item's game object.
                    LeagueManageApplicantListItemCtrl initItem =
                        ((scrollList.GetItem(0)) as CustomUIListItemContainer).GetAbstractCommonListItemCtrl()
                        as LeagueManageApplicantListItemCtrl;
                    initItem.SetSelect(true, true);

                    AddListenerGetContent(initItem.Data);
                }
                else
                {
                    HideTransform(this.hideContentFlag, true);
                    this.noContentShow.Text = I18NManager.Instance.GetProp("lea.manage.app.nocontent");
                }

                // The buttons are changed only for posts 1 and 3; any other post leaves them as
                // they were.
                switch (leagueMapManager.SelfLeagueCity.Post)
                {
                    //会长
                    case 1:
                        HideTransform(btnPass.transform, false);
                        HideTransform(btnRefuse.transform, false);
                        break;
                    //成员
                    case 3:
                        HideTransform(btnPass.transform, true);
                        HideTransform(btnRefuse.transform, true);
                        break;
                }
                break;
            case 1708:
                // After a pass, the own league is reloaded through LeagueMapManager and args.Name
                // is shown. LoadApplicantPass filled that name with the server message. Closing
                // the tip requests the same applicant page again.
                leagueMapManager.SendLoadEnterLeague(leagueMapManager.SelfLeagueCity.LeagueId, false, true);
                TipBoxCtrl.Instance.Show(args.Name,
                new Util.UIEventHandler((object sender1, ChangeUIEventArgs args1) =>
                {
                    leagueManagePanelCtrl.SendLoadApplicantList(listData.PageNo);
                }), this, ChangeUIEventArgs.Empty);

                break;
            case 1709:
                // After a refusal, the current page is requested again straight away, with no tip.
                leagueManagePanelCtrl.SendLoadApplicantList(listData.PageNo);
                break;
            default:
                break;
        }

    }

    private void AddListenerGetContent(LeagueMemberData originalData)
    {
        // The handler is attached once and unsubscribes itself on the reply for the most recently
        // selected applicant; replies for earlier selections are ignored.
        pendingDetailMember = originalData;
        leagueMapManager.OnLeagueMemberDetailDataReceive -= OnLeagueMemberDetailReceiver;
        leagueMapManager.OnLeagueMemberDetailDataReceive += OnLeagueMemberDetailReceiver;
        // The reply handler matches on this CityId.
        leagueMapManager.SendLoadLeagueMemberDetail(originalData.CityId, true);
    }

    /// <summary>
    /// 军团成员详细信息接收后
    /// 赋值
    /// </summary>
    /// <param name="recDetail"></param>
    private void OnLeagueMemberDetailReceiver(LeagueMemberData recDetail)
    {
        // Replies for an applicant other than the latest selection are skipped and the handler stays.
        if (pendingDetailMember != null && !recDetail.CityId.Equals(pendingDetailMember.CityId))
        {
            return;
        }
        // Detaches only once the matching reply has arrived. The next selection attaches the
        // handler again through AddListenerGetContent.
        leagueMapManager.OnLeagueMemberDetailDataReceive -= OnLeagueMemberDetailReceiver;
        // The avatar texture is loaded from Resources by a path ending in the Avatar value. If it
        // is missing, a warning is logged and the previous image stays.
        Texture2D tex = Resources.Load("avatar/icon_" + recDetail.Avatar) as Texture2D;
        if (tex == null)
        {
            Debug.LogWarning("Avatar load faild from: icon_" + recDetail.Avatar);
        }
        else
        {
            memberAvatar.renderer.material.mainTexture = tex;
            // The UVs span the full 0 to 1 range, so the whole loaded texture is drawn.
            memberAvatar.SetUVs(Rect.MinMaxRect(0, 0, 1f, 1f));
        }

        this.playerNameAtt.SetRightText("[#000000]" + recDetail.CityName);
        this.cityLevelAtt.SetRightText("[#000000]" + recDetail.Level);
        this.playerPrestigeAtt.SetRightText("[#000000]" + recDetail.Fame);
        this.playerHeroRankAtt.SetRightText("[#000000]" + recDetail.HeroRankMineData.MineRank);

        this.memberAvatarLevel.Text = string.Format(I18NManager.Instance.GetProp("lea.manage.app.avatar.lv"), recDetail.Level);
        this.memberAvatarName.Text = recDetail.CityName;
        // A single args object is reused. The win counter gets only the Name, and the lose counter
        // then gets the icon path in Data together with its own Name.
        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Name = "[#000000]" + recDetail.HeroRankMineData.Win;
        this.playerCombatWin.FlushContent(this, arg);
        arg.Data = "pvp/player bat result/" + 2;
        arg.Name = "[#000000]" + recDetail.HeroRankMineData.Lose;
        this.playerCombatLose.FlushContent(this, arg);
    }

    private GameObject CreateListItem(LeagueMemberData data, int count, int index)
    {
        GameObject obj = Instantiate(listItemPrefab) as GameObject;
        // The object name holds the applicant Id and the position on the page.
        obj.name = "item- " + data.Id + " - " + count;
        LeagueManageApplicantListItemCtrl contributeCtrl = obj.GetComponent<LeagueManageApplicantListItemCtrl>();
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Id = index; //等级排序id
        args.Data = data;
        args.SendDelegate = OnSelectChanged;
        contributeCtrl.InitItem(this, args);
        return obj;
    }



    private void OnSelectChanged(IUIObject uiObj)
    {
        // The radio's Data is the item controller set in its Init, so the cast gets back the item
        // that changed.
        LeagueManageApplicantListItemCtrl itemCtrl =
            ((IEZDragDrop)uiObj).Data as LeagueManageApplicantListItemCtrl;

        // Deselection events end here; only a newly selected item asks for detail.
        if (!itemCtrl.CheckSelected()) return;

        LeagueMemberData itemData = itemCtrl.Data;

        AddListenerGetContent(itemData);
    }

    #endregion

    /// <summary>
    /// These overrides only forward to the base class, apart from ReleaseTabResource and Awake
    /// below.
    /// </summary>
    protected override void OnTabPanelChange()
    {
        base.OnTabPanelChange();
    }

    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
    }

    protected override void OnPanelCompleteBring1()
    {
        base.OnPanelCompleteBring1();
    }
    protected override void OnPanelStartDismiss1()
    {
        base.OnPanelStartDismiss1();
    }
    protected override void OnPanelStartBring1()
    {
        base.OnPanelStartBring1();
    }

    protected override void ReleaseTabResource()
    {
        base.ReleaseTabResource();
        // Releasing the tab empties the list and drops the page data, so the next open starts from
        // a new reply.
        scrollList.ClearList(true);
        listData = null;
    }

    protected override void Awake()
    {
        base.Awake();

        // Both lookups happen in Awake. UpdateContent and the detail request use them without null
        // checks.
        leagueManagePanelCtrl = managerPanelCtrl as LeagueManagePanelCtrl;
        leagueMapManager = FindObjectOfType(typeof(LeagueMapManager)) as LeagueMapManager;
    }

    #endregion

}

#endregion
