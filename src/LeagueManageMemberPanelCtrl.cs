/*
 * Runs a league-management tab that shows one page of league members in a scroll list, plus a
 * detail view and action buttons for the selected member. A page arrives in UpdateContent as event
 * 1716: the list is rebuilt, the page label and arrows are set, and the first member is selected
 * and its detail requested from LeagueMapManager. The detail reply arrives through
 * OnLeagueMemberDetailDataReceive and fills the attribute fields and button visibility. The
 * arrows, the removal confirmation and the tip-box callbacks all go back through
 * LeagueManagePanelCtrl to load or change data. Awake must run before any handler, because it
 * resolves both managers used throughout.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class LeagueManageMemberPanelCtrl : AbstractTabPanelCtrl {
    public const int BTN_INDEX_FIRE = 0;
    public const int BTN_INDEX_MAIL = 1;
	
	public SpriteText mainPanelTitle;
	public CustomUIScrollList scrollList;
	public SpriteText scrollistTitle;
	
	public SpriteText scrollPageShow;
    public UIButton pageLeftArrowBtn;
    public UIButton pageRightArrowBtn;
	
	public GameObject listItemPrefab;
	public SpriteText picLineLeagueMessage;
	
	public SimpleSprite memberAvatar;
	public AttributeCompCtrl memberName;
	public AttributeCompCtrl cityLevel;
    public AttributeCompCtrl selfLeagueAtt;
    public AttributeCompCtrl selfHonourAtt;
	public AttributeCompCtrl heroRankAtt;
	public TextureAndContentCompCtrl winCountComp;
	public TextureAndContentCompCtrl loseCountComp;
	public AttributeCompCtrl prestige;
    public AttributeCompCtrl leagueJob;
    public UIButton[] btnPos;

    /// <summary>
    /// Current page as last delivered by event 1716; the arrow and tip-box callbacks read PageNo
    /// from it.
    /// </summary>
    private PageList<LeagueMemberData> listData;
    private LeagueMapManager leagueMapManager;
    private LeagueManagePanelCtrl leagueManagePanelCtrl;
    /// <summary>
    /// Member whose detail reply is awaited; OnLeagueMemberDetailReceiver uses its CityId to drop
    /// replies for earlier selections.
    /// </summary>
    private LeagueMemberData pendingDetailMember;
	
    public override void Init() {
        base.Init();
        mainPanelTitle.Text = I18NManager.Instance.GetProp("lea.manage.panel.1");
        scrollistTitle.Text = I18NManager.Instance.GetProp("lea.manage.member.list.title");
        memberName.SetLeftText(I18NManager.Instance.GetProp("lea.manage.member.membername"));
        cityLevel.SetLeftText(I18NManager.Instance.GetProp("lea.manage.member.cityLevel"));
        selfLeagueAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.member.selfleague"));
        selfHonourAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.member.selfhonour"));
        heroRankAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.member.herorank"));
        prestige.SetLeftText(I18NManager.Instance.GetProp("lea.manage.member.prestige"));
        leagueJob.SetLeftText(I18NManager.Instance.GetProp("lea.manage.member.leaguejob"));
		
		pageLeftArrowBtn.SetValueChangedDelegate(OnLeftArrowButtonPressed);
        pageRightArrowBtn.SetValueChangedDelegate(OnRightArrowButtonPressed);
		
        // Each button's caption key ends in its array position, for example
        // "lea.manage.member.btn.0" for the fire button.
        for (var index = 0; index < btnPos.Length; ++index) {
            btnPos[index].Text = I18NManager.Instance.GetProp("lea.manage.member.btn."+index);
            btnPos[index].SetValueChangedDelegate(OnBtnPressed);
        }
        picLineLeagueMessage.Text = I18NManager.Instance.GetProp("lea.manage.member.cont.pic.message");
		
        //测试数据
        ChangeUIEventArgs e = new ChangeUIEventArgs();
        e.Data = "pvp/player bat result/"+2;
        loseCountComp.FlushContent(this, e);
    }
	
    /// <summary>
    /// Converts a page-relative row to an absolute one, for example page 3, row 2, 10 per page
    /// gives 10 * 2 + 2 = 22.
    /// </summary>
    private int CalculateItemIndex(int pageNo, int index, int perPageSize){
         return perPageSize * (pageNo - 1) + index;
    }

    /// <summary>
    /// With maxNum 5, page 1 enables only the right arrow and page 5 (5 + 1 - 5 = 1 &gt; 0) enables
    /// only the left. Page 4 gives 0 and enables both, and a single page disables both.
    /// </summary>
    public void ControlPage(int currentPage, int maxNum) {
        if (maxNum <= 1){
            pageLeftArrowBtn.controlIsEnabled = pageRightArrowBtn.controlIsEnabled = false;
        }
        else if (currentPage == 1) {
            pageLeftArrowBtn.controlIsEnabled = false;
            pageRightArrowBtn.controlIsEnabled = true;
        }
        else if ((currentPage + 1 - maxNum) > 0) {
            pageRightArrowBtn.controlIsEnabled = false;
            pageLeftArrowBtn.controlIsEnabled = true;
        }
        else {
            pageLeftArrowBtn.controlIsEnabled = pageRightArrowBtn.controlIsEnabled = true;
        }
    }
    
	/// <summary>
	/// PageNo is not clamped here; this relies on ControlPage having disabled the arrow on the
	/// first page, and likewise on the last page for the right arrow.
	/// </summary>
	private void OnLeftArrowButtonPressed(IUIObject uiObj) {
        var pageNo = listData.PageNo - 1;
        leagueManagePanelCtrl.SendLoadMemberList(pageNo);
    }

    private void OnRightArrowButtonPressed(IUIObject uiObj) {
        var pageNo = listData.PageNo + 1;
        leagueManagePanelCtrl.SendLoadMemberList(pageNo);
    }

	/// <summary>
	/// No event ids are handled, so loading does nothing here.
	/// </summary>
	protected override void LoadContent(object sender, ChangeUIEventArgs args) {
        var eventId = args.Id;
        switch (eventId) {
            default:
                break;
        }
    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args) {
        var eventId = args.Id;
        switch (eventId) {
            case 1716:
                // The old rows are cleared before the new page is added, so rows from the previous
                // page never mix with the new ones.
                scrollList.ClearList(true);
                // args.Data must be a PageList<LeagueMemberData>, because the as-cast yields null
                // for anything else and the next lines dereference it.
                listData = args.Data as PageList<LeagueMemberData>;
                scrollPageShow.Text = string.Format(I18NManager.Instance.GetProp("lea.manage.member.list.page.format"), 
                                                    listData.PageNo, 
                                                    listData.PageCount);
                ControlPage(listData.PageNo, listData.PageCount);
                var itemDatas = listData.ItemList;

                for(int i=0; i< itemDatas.Count; i++) {
                    var go = CreateListItem(itemDatas[i], i, CalculateItemIndex(listData.PageNo, i, listData.PageCount));
                    scrollList.AddItem(go);
                }
                // An empty ItemList leaves nothing at index 0 to select, so no detail request is
                // sent for that page.
                if (itemDatas.Count == 0) {
                    break;
                }
                // Row 0 is marked selected and its detail is requested directly, so the detail
                // area always shows the first member of a fresh page.
                var item = scrollList.GetItem(0) as CustomUIListItemContainer;
                var listItemCtrl = item.GetAbstractCommonListItemCtrl() as LeagueManageMemberListItemCtrl;
                listItemCtrl.SetSelect(true, true);
                AddListenerGetContent(listItemCtrl.Data);
                break;
            case 1724:
                // args.Name is shown as the tip text. When the tip box calls back, the current
                // page is reloaded and the player's league is re-entered by LeagueId to refresh
                // both views.
                TipBoxCtrl.Instance.Show(args.Name, 
                                         (object sender2, ChangeUIEventArgs args1)=>{
                    leagueManagePanelCtrl.SendLoadMemberList(listData.PageNo);
                    leagueMapManager.SendLoadEnterLeague(UserManager.Instance.playerInfo.LeagueId, false, true);
                },
                this, 
                ChangeUIEventArgs.Empty);
                break;
            default:
                break;
        }
    }
    
    private void AddListenerGetContent(LeagueMemberData originalData) {
        // The handler is attached once and unsubscribes itself on the reply for the most recently
        // selected member; replies for earlier selections are ignored.
        pendingDetailMember = originalData;
        // Removing before adding keeps at most one subscription from this panel, so rapid
        // reselection does not stack handlers that would each process the same reply.
        leagueMapManager.OnLeagueMemberDetailDataReceive -= OnLeagueMemberDetailReceiver;
        leagueMapManager.OnLeagueMemberDetailDataReceive += OnLeagueMemberDetailReceiver;
        // Detail is requested by the member's CityId, which is also the key the receiver matches
        // on.
        leagueMapManager.SendLoadLeagueMemberDetail(originalData.CityId, true);
    }

    private void OnLeagueMemberDetailReceiver(LeagueMemberData recDetail) {
        // Replies for a member other than the latest selection are skipped and the handler stays.
        if (pendingDetailMember != null && !recDetail.CityId.Equals(pendingDetailMember.CityId)) {
            return;
        }
        // Unsubscribing only after a matching reply means one selection consumes exactly one
        // detail reply.
        leagueMapManager.OnLeagueMemberDetailDataReceive -= OnLeagueMemberDetailReceiver;
        // A member who has already left the league is not shown; the tip box's callback reloads
        // the current page so the stale row disappears.
        if(!recDetail.HasLeague()) {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("lea.manage.member.exits.none1"),
                                    (object sender, ChangeUIEventArgs args) => {
                leagueManagePanelCtrl.SendLoadMemberList(listData.PageNo);
                                    },
                                    this,
                                    ChangeUIEventArgs.Empty);
            return;
        }
        //SimpleSprite的加载贴图，为了节约性能使得快速展现，需要在图片的大小一致的情况下才能使用，这样才能正常展现
        //头像比较特殊，是系统变量中的， 大小不确定，需要使用材质纹理的形式来动态更换式加载
        Texture2D nImage = Resources.Load("avatar/icon_"+recDetail.Avatar) as Texture2D;
        if (nImage == null) {
            Debug.LogWarning("Avatar load faild from: " + "icon_"+recDetail.Avatar);
        }
        else {
            memberAvatar.renderer.material.mainTexture = nImage;
            // The full 0 to 1 UV rect makes the whole replacement texture show regardless of its
            // size.
            memberAvatar.SetUVs(Rect.MinMaxRect(0, 0, 1f, 1f));
        }
        
        //胜败次数更新
        ChangeUIEventArgs nArg = new ChangeUIEventArgs();
        nArg.Name = "[#000000]"+ recDetail.HeroRankMineData.Win;
        winCountComp.FlushContent(this, nArg);
        //测试数据                                
        nArg.Data = "pvp/player bat result/"+2;
        nArg.Name = "[#000000]"+ recDetail.HeroRankMineData.Lose;
        loseCountComp.FlushContent(this, nArg);

                                
        memberName.SetRightText("[#000000]"+ recDetail.CityName);
        cityLevel.SetRightText("[#000000]"+ recDetail.Level);
        selfLeagueAtt.SetRightText("[#000000]"+ recDetail.LeagueName);
        selfHonourAtt.SetRightText("[#000000]"+ recDetail.SelfHonour);
        heroRankAtt.SetRightText("[#000000]"+ recDetail.HeroRankMineData.MineRank);
        prestige.SetRightText("[#000000]"+ recDetail.Fame);
        // The post value is turned into text through the "league.post." key prefix rather than
        // shown raw.
        leagueJob.SetRightText("[#000000]"+ I18NManager.Instance.GetProp("league.post."+recDetail.LeaguePost));

        // Admin status comes from the viewer's own league city, and isSelf is true when the shown
        // member is the viewer.
        CheckBtns(btnPos, leagueMapManager.SelfLeagueCity.IsAdminPost(), recDetail.CityId == UserManager.Instance.playerInfo.CityId, recDetail);
    }


    /// <summary>
    /// count is the page-relative row used in the GameObject name, and index is handed to the item
    /// as e.Id.
    /// </summary>
    private GameObject CreateListItem(LeagueMemberData data, int count, int index) {
        var go = Instantiate(listItemPrefab) as GameObject;
        go.name = "item- " + data.Id +  " - " + count;
        var listItemCtrl = go.GetComponent<LeagueManageMemberListItemCtrl>();
        var e = new ChangeUIEventArgs();
        e.Id = index;
        e.Data = data;
        // The item calls OnSelectChanged when its selection changes, which is how user clicks
        // reach the detail request.
        e.SendDelegate = OnSelectChanged;
        listItemCtrl.InitItem(this, e);
        return go;
    }

    private void OnSelectChanged(IUIObject uiObj) {
        var listItemCtrl = (uiObj as IEZDragDrop).Data as LeagueManageMemberListItemCtrl;
        // Deselection events also arrive here and are ignored, so only the newly selected row
        // triggers a detail request.
        if (!listItemCtrl.CheckSelected()) {
            return;
        }
        var data = listItemCtrl.Data;
        AddListenerGetContent(data);
    }

    /// <summary>
    /// For admins every button gets true for HideTransform when viewing themselves, and false
    /// otherwise. Non-admins touch only buttons 0 and 1: the fire button always gets true, and the
    /// mail button gets false only for other members.
    /// </summary>
    private void CheckBtns(UIButton[] btnPos, bool isAdmin, bool isSelf, LeagueMemberData data) {
        if (isAdmin) {
            for (var index = 0; index < btnPos.Length; ++index) {
                var btn = btnPos[index];
                HideTransform(btn.transform, isSelf ? true : false);
                // The member is stored on each button, so OnBtnPressed reads the target from the
                // pressed button and not from panel state.
                btn.Data = data;
            }
        }
        else {
            if(isSelf) {
                HideTransform(btnPos[0].transform, true);
                HideTransform(btnPos[1].transform, true);
            }
            else {
                HideTransform(btnPos[0].transform, true);
                HideTransform(btnPos[1].transform, false);
            }
            btnPos[0].Data = data;
            btnPos[1].Data = data;
        }
    }

    private void OnBtnPressed(IUIObject uiObj) {
        // The button's GameObject name must be its index as digits, for example "0" for fire,
        // because int.Parse throws on anything else.
        var index = int.Parse(uiObj.name);
        var data = (uiObj as IEZDragDrop).Data as LeagueMemberData;
		// Acting on oneself is ignored even if a button is visible.
		if (data.CityId.Equals(UserManager.Instance.playerInfo.CityId))
			return;
        switch (index) {
            case BTN_INDEX_MAIL:    //邮件
                var uiPanel = ResourceLoader.Instance.GetObjectOf<MailManagerPanelCtrl>();
                uiPanel.OpenSelf(MailManagerPanelCtrl.CreateArgs(data.CityName, 1));
                break;
            case BTN_INDEX_FIRE: {  //解雇
                var e = new ChangeUIEventArgs(index);
                e.Data = data;
                // e carries the member through the confirm box, which hands it back to
                // OnQuitLeagueCallBack as attr.
                ConfirmBoxCtrl.Instance.OpenSelf(OnQuitLeagueCallBack, 
                                                string.Format(I18NManager.Instance.GetProp("lea.manage.member.remove.btn.tip"), 
                                                              data.CityName), 
                                                e);
                } break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Command 2 confirms: the box closes and the removal is sent by CityId. Command 1 closes
    /// without action, and any other value leaves both outputs false, so the box stays open.
    /// </summary>
    private void OnQuitLeagueCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
        destoryCallBack = closePanel = false;
        if (callBackCMD == 2) {
            destoryCallBack = closePanel = true;
			var data = attr.Data as LeagueMemberData;
            leagueManagePanelCtrl.SendRemoveMember(data.CityId);
        }
        else if(callBackCMD == 1) {
            destoryCallBack = closePanel = true;
            return;
        }
    }
	
    protected override void OnTabPanelChange() {
        base.OnTabPanelChange();
    }

    public override void OnTabPanelClosed() {
        base.OnTabPanelClosed();
    }

    protected override void OnPanelCompleteBring1() {
        base.OnPanelCompleteBring1();
    }

    protected override void OnPanelStartDismiss1() {
        base.OnPanelStartDismiss1();
    }

    protected override void OnPanelStartBring1() {
        base.OnPanelStartBring1();
    }
	
    /// <summary>
    /// After release, listData stays null until the next 1716 update delivers a page.
    /// </summary>
    protected override void ReleaseTabResource() {
        base.ReleaseTabResource();
        scrollList.ClearList(true);
        listData = null;
    }
	
    protected override void Awake() {
        base.Awake();
        // The manager is looked up in the scene once; managerPanelCtrl becomes null in
        // leagueManagePanelCtrl if it is not a LeagueManagePanelCtrl.
        leagueMapManager = FindObjectOfType(typeof(LeagueMapManager)) as LeagueMapManager;
        leagueManagePanelCtrl = managerPanelCtrl as LeagueManagePanelCtrl;
    }
}
