/*
 * Manages the invite tab: a list of candidate players, a search box, and a detail view with an
 * invite button for the selected candidate. UpdateContent with id 1725 rebuilds the list, selects
 * its first row and asks the map manager for that member's details; later selections reach the
 * same request through OnSelectChanged. A reply arrives through the
 * OnLeagueMemberDetailDataReceive event or as UpdateContent id 201. Both paths render it with
 * DoContentLogic, which also stores the member on btnInvite for the invite request. Post 1 sees
 * the invite and search buttons, and post 3 has them hidden.
 */
using UnityEngine;
using System;
using System.Text;

public class LeagueManageInvitePanelCtrl : AbstractTabPanelCtrl
{
    public SpriteText mainPanelTitle;

    public CustomUIScrollList scrollList;
    public SpriteText scrollistTitle;
    public GameObject listItemPrefab;
    public UIButton btnChange;

    public UITextField searchInputText;
    public UIButton btnSearch;

    public SpriteText picLineLeagueMessage;

    public Transform hideContentFlag;

    public SpriteText noContentShow;

    public SimpleSprite memberAvatar;
    public SpriteText memberAvatarLevel;
    public SpriteText memberAvatarName;
    public AttributeCompCtrl memberName;//"成员名称："
    public AttributeCompCtrl cityLevel;
    public AttributeCompCtrl playerHeroRankAtt;
    public TextureAndContentCompCtrl playerCombatWin;
    public TextureAndContentCompCtrl playerCombatLose;
    public AttributeCompCtrl playerPrestigeAtt;

    public UIButton btnInvite;

    private PageList<LeagueMemberData> listData;
    /// <summary>
    /// The member whose detail reply is awaited; replies for any other city are ignored.
    /// </summary>
    private LeagueMemberData pendingDetailMember;

    private LeagueManagePanelCtrl leagueManagePanelCtrl;
    private LeagueMapManager leagueMapManager;

    #region implemented abstract members of AbstractCustomPanelCtrl
    public override void Init ()
    {
        base.Init ();
        mainPanelTitle.Text = I18NManager.Instance.GetProp("lea.manage.panel.3");
        scrollistTitle.Text = I18NManager.Instance.GetProp("lea.manage.invite.list.title");
        picLineLeagueMessage.Text = I18NManager.Instance.GetProp("lea.manage.invite.player.pic");
        btnChange.Text = I18NManager.Instance.GetProp("lea.manage.invite.list.changeplayer.btn");
        // Requests the candidate list again through the manager panel.
        btnChange.SetValueChangedDelegate((uiObj) => 
        {
            leagueManagePanelCtrl.SendInviteJoinList();
        });
        searchInputText.Text = I18NManager.Instance.GetProp("lea.manage.invite.search.defaulttext");
        searchInputText.SetCommitDelegate((control) => 
                {
                    // Line breaks are removed before the length cap. For example, 11 typed
                    // characters including one newline become 10, which are then cut to 8.
                    StringBuilder it = new StringBuilder(control.Content);
                    it = it.Replace("\n", string.Empty);
                    //控制层文字最大是8个字符,截取最长8个
                    searchInputText.Text = it.ToString(0, it.Length>8?8:it.Length);
            });
        btnSearch.Text = I18NManager.Instance.GetProp("lea.manage.invite.search.btn");
        btnSearch.SetValueChangedDelegate(OnBtnSearchPressed);
        memberName.SetLeftText(I18NManager.Instance.GetProp("lea.manage.invite.membername"));
        cityLevel.SetLeftText(I18NManager.Instance.GetProp("lea.manage.invite.citylevel"));
        playerHeroRankAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.invite.herorank"));
        playerPrestigeAtt.SetLeftText(I18NManager.Instance.GetProp("lea.manage.invite.prestige"));

        btnInvite.Text = I18NManager.Instance.GetProp("lea.manage.invite.inv.btn");
        btnInvite.SetValueChangedDelegate(OnBtnInvitePressed);

    }

    private void OnBtnInvitePressed(IUIObject uiObj) {
        // btnInvite.Data is the member last shown by DoContentLogic; when it holds no
        // LeagueMemberData, the press does nothing.
        LeagueMemberData contentData = ((IEZDragDrop)uiObj).Data as LeagueMemberData;
        if (contentData == null)
            return;
        leagueManagePanelCtrl.SendInviteJoin (contentData.CityId);
    }

    private void OnBtnSearchPressed(IUIObject uiObj) {
        // Empty text is ignored; otherwise the search is sent with the current field text.
        if(string.IsNullOrEmpty(searchInputText.Text))
            return;
        leagueManagePanelCtrl.SendLoadSearchUserInfo(searchInputText.Text, 3);
    }

    public LeagueMemberData GetSelectItem(){
        // Scans rows in list order and returns the data of the first row whose radio button is on,
        // or null if no row is selected.
        int n = scrollList.Count;

        for (int i = 0; i < n; i++) {
            GameObject obj = scrollList.GetItem(i).gameObject;
            LeagueManageInviteListItemCtrl ctrl = obj.GetComponent<LeagueManageInviteListItemCtrl>();
            if(ctrl.CheckSelected()){
                return ctrl.Data;
            }
        }

        return null;
    }

    private int CalculateItemIndex(int pageNo, int index, int perPageSize){
        // Converts a 1-based page and a row to an absolute index: page 2, row 3 and page size 10
        // give 13. The result is passed to each row as its args.Id.
        return perPageSize * (pageNo - 1) + index;
    }

    protected override void LoadContent (object sender, ChangeUIEventArgs args)
    {
        switch (args.Id) {
            case 1715:
                break;
        } 
    }

    protected override void UpdateContent (object sender, ChangeUIEventArgs args)
    {
        switch (args.Id) {
            case 1725:
                // Rows from the previous list are cleared before the new ones are added.
                scrollList.ClearList(true);
                listData = args.Data as PageList<LeagueMemberData>;
			Debug.Log("listData size : "+listData.PageSize);
                var datas = listData.ItemList;
			Debug.Log("datas size : "+datas.Count);
                for(int i = 0; i < datas.Count; i ++){
                    GameObject item = CreateListItem(datas[i], i, CalculateItemIndex(listData.PageNo,i, listData.PageSize));
                    scrollList.AddItem(item);
                }

                if(scrollList.Count != 0){
                    noContentShow.Text = string.Empty;
                    HideTransform(this.hideContentFlag, false);

                    // The first row is selected with force so its handler stays silent, then its
                    // detail is requested directly. This keeps the selection and the detail view
                    // in step without a second request.
                    CustomUIListItemContainer containner = scrollList.GetItem(0) as CustomUIListItemContainer;
                    var itemCtrl = containner.GetAbstractCommonListItemCtrl() as LeagueManageInviteListItemCtrl;
                    itemCtrl.SetSelect(true, true);
                    AddListenerGetContent(itemCtrl.Data);

                }else{
                    // With an empty list, the detail area and the invite button are hidden and the
                    // empty-list text is shown.
                    HideTransform(this.hideContentFlag, true);
                    HideTransform(this.btnInvite.transform, true);
                    noContentShow.Text = I18NManager.Instance.GetProp("lea.manage.invite.list.nocontentshow");
                }

                // Button visibility by post runs after the list branch, so for posts 1 and 3 it
                // decides the final state of btnInvite and btnSearch. Other posts keep the state
                // set above.
                switch (leagueMapManager.SelfLeagueCity.Post) {
                    case 1:
                        HideTransform(this.btnInvite.transform, false);
                        HideTransform (this.btnSearch.transform, false);
                        break;
                    case 3:
                        HideTransform(this.btnInvite.transform, true);
                        HideTransform (this.btnSearch.transform, true);
                        break;
                }

                break;
            case 201://查看玩家详情时，内容更新
                // Detail data delivered as an update event goes straight to rendering and skips
                // the pending-member check in OnLeagueMemberDetailReceiver.
                LeagueMemberData leagueMemberData = args.Data as LeagueMemberData;
                DoContentLogic(leagueMemberData);
                break;
            case 1726://发送邀请
                TipBoxCtrl.Instance.Show(args.Name,(sender1, args1) => {
                    
                },this);
                break;
        }
    }

    void AddListenerGetContent(LeagueMemberData originalData)
    {
        // The listener is added once and removed when the reply for the latest request arrives.
        pendingDetailMember = originalData;
        // Removing before adding keeps at most one subscription of this handler, however many
        // selections are made before a reply arrives.
        leagueMapManager.OnLeagueMemberDetailDataReceive -= this.OnLeagueMemberDetailReceiver;
        leagueMapManager.OnLeagueMemberDetailDataReceive += this.OnLeagueMemberDetailReceiver;
        leagueMapManager.SendLoadLeagueMemberDetail(originalData.CityId, true);
    }

    private void DoContentLogic(LeagueMemberData recDetail){
        // The avatar is loaded from Resources at avatar/icon_<Avatar>. If it is missing, only a
        // warning is logged and the previous texture stays.
        Texture2D icon = Resources.Load("avatar/icon_"+recDetail.Avatar) as Texture2D;
        if(icon == null){
            Debug.LogWarning("Avatar load faild from: icon_"+recDetail.Avatar);
        } else {
            memberAvatar.renderer.material.mainTexture = icon;
            memberAvatar.SetUVs(Rect.MinMaxRect( 0f, 0f, 1f, 1f ));
        }
        cityLevel.SetRightText("[#000000]" + recDetail.Level.ToString());
        playerPrestigeAtt.SetRightText("[#000000]" + recDetail.Fame);

        memberAvatarLevel.Text = string.Format(I18NManager.Instance.GetProp("lea.manage.app.avatar.lv"), recDetail.Level);
        memberAvatarName.Text = recDetail.CityName;
        memberName.SetRightText ("[#000000]" + recDetail.CityName);

        // One args object is reused: the win widget receives only Name, while the lose widget
        // receives Name plus the result image path in Data.
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Name = ("[#000000]" + recDetail.HeroRankMineData.Win);
        playerCombatWin.FlushContent(this, args);
        args.Data = "pvp/player bat result/" + 2;
        args.Name = "[#000000]" + recDetail.HeroRankMineData.Lose;
        playerCombatLose.FlushContent(this, args);
        playerHeroRankAtt.SetRightText("[#000000]" + recDetail.HeroRankMineData.MineRank);

        btnInvite.Data = recDetail;
        // The invite button keeps the shown member for OnBtnInvitePressed and is hidden for post
        // 3.
        HideTransform (this.btnInvite.transform, leagueMapManager.SelfLeagueCity.Post == 3);
    }

    private void OnLeagueMemberDetailReceiver(LeagueMemberData recDetail){
        // Filters late replies. If A is selected and then B, A's reply returns here without
        // unsubscribing, so the handler keeps waiting for B; the matching reply unsubscribes
        // before rendering.
        if (pendingDetailMember != null && !recDetail.CityId.Equals(pendingDetailMember.CityId)) {
            return;
        }
        leagueMapManager.OnLeagueMemberDetailDataReceive -= this.OnLeagueMemberDetailReceiver;

        DoContentLogic(recDetail);
    }

    private GameObject CreateListItem(LeagueMemberData data, int count, int index)
    {
        GameObject obj = Instantiate(listItemPrefab) as GameObject;
        // count is the row's position on this page and is used only in the object name; index is
        // the overall position sent as args.Id.
        obj.name = "item- " + data.Id + " - " + count;
        LeagueManageInviteListItemCtrl  ctrl = obj.GetComponent<LeagueManageInviteListItemCtrl>();
        ChangeUIEventArgs itemArgs = new ChangeUIEventArgs();
        itemArgs.Id = index;
        itemArgs.Data = data;
        itemArgs.SendDelegate = new EZValueChangedDelegate(OnSelectChanged);
        ctrl.InitItem(this, itemArgs);
        return obj;
    }

    private void OnSelectChanged(IUIObject uiObj){
        LeagueManageInviteListItemCtrl itemCtrl = ((IEZDragDrop)uiObj).Data as LeagueManageInviteListItemCtrl;

        // Only a row that became selected requests details, so a change that turns a row off sends
        // nothing.
        if(!itemCtrl.CheckSelected()){
            return;
        }

        LeagueMemberData newData = itemCtrl.Data;
        AddListenerGetContent(newData);
    }
    #endregion

    #region implemented abstract members of AbstractTabPanelCtrl

    protected override void OnTabPanelChange ()
    {
        base.OnTabPanelChange ();
    }

    public override void OnTabPanelClosed ()
    {
        base.OnTabPanelClosed();
    }

    protected override void OnPanelCompleteBring1 ()
    {
        base.OnPanelCompleteBring1();
    }

    protected override void OnPanelStartDismiss1 ()
    {
        base.OnPanelStartDismiss1();
    }

    protected override void OnPanelStartBring1 ()
    {
        base.OnPanelStartBring1();
    }

    protected override void ReleaseTabResource ()
    {
        base.ReleaseTabResource ();
        // Releasing the tab clears the rows as well as the stored page.
        scrollList.ClearList(true);
        listData = null;
    }
    #endregion

    protected override void Awake ()
    {
        base.Awake ();
        leagueManagePanelCtrl = managerPanelCtrl as LeagueManagePanelCtrl;
        leagueMapManager = FindObjectOfType(typeof(LeagueMapManager)) as LeagueMapManager;
    }
}
