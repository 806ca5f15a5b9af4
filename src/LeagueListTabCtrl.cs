/*
 * Drives the league list tab: page arrows, filter buttons, search field, list items and the linked
 * detail card. User actions only send requests through the LeagueListManagePanelCtrl taken from
 * ManagerPanelCtrl in Init. Replies arrive in UpdateContent and are keyed by args.Id. A 1701 reply
 * rebuilds the items, updates the page label and arrows, selects the first item and requests its
 * details. A 1702 reply replaces the matching league in both the cached page and the scroll list,
 * then shows it in detailCtrl. listType keeps the last filter, so a page turn repeats it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeagueListTabCtrl : AbstractTabPanelCtrl
{

    /// <summary>
    /// List kinds passed as the type argument of SendLoadLeagueList; listType holds the one last
    /// chosen.
    /// </summary>
    public const int LIST_TYPE_ALL = 1;
    public const int LIST_TYPE_NFULL = 2;
    public const int LIST_TYPE_SEARCH = 3;
    public SpriteText mainTitle;
    /// <summary>
    /// 左箭头btn
    /// </summary>
    public UIButton leftArrowBtn;
    /// <summary>
    /// 右箭头btn
    /// </summary>
    public UIButton rightArrowBtn;
    /// <summary>
    /// 页码
    /// </summary>
    public SpriteText pageTitle;
    /// <summary>
    /// 无列表显示
    /// </summary>
    public SpriteText listNoContentShow;
    /// <summary>
    /// 列表item
    /// </summary>
    public GameObject itemPrefab;
    /// <summary>
    /// 滚动列表
    /// </summary>
    public CustomUIScrollList boxScrollList;
    /// <summary>
    /// 详情CTRL
    /// </summary>
    public LeagueListDetailCtrl detailCtrl;

    /// <summary>
    /// 搜索 btn
    /// </summary>
    public UIButton searchBtn;
    /// <summary>
    /// 搜索 Input
    /// </summary>
    public UITextField searchText;
    /// <summary>
    /// 符合加入条件btn
    /// </summary>
    public UIButton noFullLeaBtn;
    /// <summary>
    /// 全部列表btn
    /// </summary>
    public UIButton allLeaBtn;

    /// <summary>
    /// Stays 0 until a filter button or a search sets it. Every page turn resends its current
    /// value.
    /// </summary>
    private int listType;

    /// <summary>
    /// Taken from ManagerPanelCtrl in Init. Every request from this tab goes through it, and
    /// LeagueListDetailCtrl uses it through the public property to send joins.
    /// </summary>
    private LeagueListManagePanelCtrl leagueListManagePanelCtrl;

    /// <summary>
    /// 军团列表
    /// </summary>
    private PageList<LeagueData> leagueList;

    /// <summary>
    /// Set only from the page number in a list reply. The arrows step it by one before sending.
    /// </summary>
    private int currentPage;

    /// <summary>
    /// 页签类型
    /// </summary>
    private int currentType;

    public LeagueListManagePanelCtrl LeagueListManagePanelCtrl
    {
        get { return leagueListManagePanelCtrl; }
    }

    #region 继承

    static Util.UIEventHandler hm;

    public override void Init()
    {
        base.Init();
        // Every handler wired below sends through this panel, so Init has to run before any button
        // or item can fire.
        leagueListManagePanelCtrl = this.ManagerPanelCtrl as LeagueListManagePanelCtrl;

        leftArrowBtn.SetValueChangedDelegate(OnLeftArrowButtonPressed);
        rightArrowBtn.SetValueChangedDelegate(OnRightArrowButtonPressed);

        // Clears any leftover notice so that only the coming reply decides what it says.
        this.listNoContentShow.Text = string.Empty;

        // The field starts out holding a localized hint. OnFocusInput clears it and only then
        // enables the search button, which is disabled just below, so the hint text is never
        // submitted as a search.
        this.searchText.Text = I18NManager.Instance.GetProp("lea.lealist.search.text");
        this.mainTitle.Text = I18NManager.Instance.GetProp("lea.lealist.panel.title");

        searchText.SetFocusDelegate(OnFocusInput);
        searchText.SetCommitDelegate(OnCommitInput);
        searchBtn.SetValueChangedDelegate(OnPressSearch);
        searchBtn.controlIsEnabled = false;

        // Both filter buttons clear the notice and request page 0 of their list kind, passing
        // along whatever is currently in the search field.
        noFullLeaBtn.SetValueChangedDelegate
                ((IUIObject uiObj) =>
                {
                    listNoContentShow.Text = string.Empty;
                    this.listType = LIST_TYPE_NFULL;
                    this.leagueListManagePanelCtrl.SendLoadLeagueList(0, this.listType, this.searchText.Text);
                }
                );
        allLeaBtn.SetValueChangedDelegate
                ((IUIObject uiObj) =>
                {
                    listNoContentShow.Text = string.Empty;
                    this.listType = LIST_TYPE_ALL;
                    this.leagueListManagePanelCtrl.SendLoadLeagueList(0, this.listType, this.searchText.Text);
                }
                );
    }

    #endregion

    #region 辅助方法

    /// <summary>
    /// Runs on every value change of an item's radio button. A deselection returns early, so only
    /// the newly selected item requests details.
    /// </summary>
    private void OnPressItem(IUIObject uiObj)
    {
        LeagueListItemCtrl itemCtrl =
            ((IEZDragDrop)uiObj).Data as LeagueListItemCtrl;

        if (!itemCtrl.CheckSelected()) return;

        itemCtrl.SetSelect(true, false);

        leagueListManagePanelCtrl.SendLoadLeagueDetail(itemCtrl.League.Id);
    }

    /// <summary>
    /// Scans the items in list order and returns the first one whose CheckSelected is true. Returns
    /// null if the list is empty or no item is selected.
    /// </summary>
    public LeagueListItemCtrl GetSelectItem()
    {
        int leagueCount = boxScrollList.Count;
        for (int i = 0; i < leagueCount; i++)
        {
            LeagueListItemCtrl itemCtrl =
                boxScrollList.GetItem(i).gameObject.GetComponent<LeagueListItemCtrl>();
            if (itemCtrl.CheckSelected()) return itemCtrl;
        }
        return null;
    }

    private void OnLeftArrowButtonPressed(IUIObject uiObj)
    {
        // The page is changed without a bounds check here. The range is kept only by ControlPage
        // turning off the arrow at each end.
        currentPage--;
        leagueListManagePanelCtrl.SendLoadLeagueList(currentPage, this.listType, searchText.Text);
    }

    private void OnRightArrowButtonPressed(IUIObject uiObj)
    {
        currentPage++;
        leagueListManagePanelCtrl.SendLoadLeagueList(currentPage, this.listType, searchText.Text);
    }

    public void OnPressSearch(IUIObject obj)
    {
        // Input that is empty or only whitespace shows a tip and sends nothing. Other input is
        // sent trimmed from page 0, so "  abc " is sent as "abc".
        if (String.IsNullOrEmpty(searchText.Text.Trim()))
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("lea.lealist.search.text.invalid"));
            return;
        }
        this.listType = LIST_TYPE_SEARCH;
        leagueListManagePanelCtrl.SendLoadLeagueList(0, this.listType, searchText.Text.Trim());

    }

    public void OnFocusInput(UITextField input)
    {
        this.searchText.Text = string.Empty;
        this.searchBtn.controlIsEnabled = true;
    }
    public void OnCommitInput(IKeyFocusable kf)
    {

    }

    /// <summary>
    /// 进入军团，跳转到军团内页
    /// </summary>
    /// <param name="leaId"></param>
    public void EnterLeague(long leaId)
    {
        UserManager.leagueId = leaId;
        StartCoroutine(Util.LoadScene(15));
    }
    #endregion

    #region 重写

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {

    }
    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        // Replies are told apart by the command id carried in args.Id. Ids not listed here are
        // ignored.
        switch (args.Id)
        {
            case 1701:
                int state = (int)args.Attachment["state"];
                // A state of -2 puts the server message into the notice. Processing still
                // continues, and an empty list then replaces that text with the localized one.
                if (state == -2)
                {
                    string msg = (string)args.Attachment["msg"];
                    this.listNoContentShow.Text = (msg);
                }

                leagueList = args.Data as PageList<LeagueData>;
                List<LeagueData> listData = leagueList.ItemList;
                // The reply's type picks the localized empty-list text; a type of 2 reads the key
                // ending in "nocontent.2".
                this.currentType = (int)args.Attachment["type"];
                if (listData.Count == 0)
                {
                    this.listNoContentShow.Text = I18NManager.Instance.GetProp("lea.lealist.leftlist.nocontent." + this.currentType);
                    this.boxScrollList.ClearList(true);
                    UpdatePage(leagueList.PageNo, leagueList.PageCount);
                    // Copies the right arrow's enabled state onto the left arrow after ControlPage
                    // has set both.
                    leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled;

                    // With nothing listed, the detail card switches to its empty state instead of
                    // showing a stale league.
                    ChangeUIEventArgs arg = new ChangeUIEventArgs();
                    arg.EnumST = LeagueListDetailCtrl.TYPE_ST.NO_CONTENT_SHOW;
                    detailCtrl.InitItem(this, arg);
                    if (!leagueListManagePanelCtrl.IsShowing)
                    {
                        this.leagueListManagePanelCtrl.ShowPanel();
                    }
                }
                else
                {
                    this.boxScrollList.ClearList(true);
                    UpdatePage(leagueList.PageNo, leagueList.PageCount);
                    // Items are built in reply order; the position goes into each object's name.
                    for (int i = 0; i < listData.Count; i++)
                    {
                        GameObject item = CreateListItem(listData[i], i);
                        this.boxScrollList.AddItem(item);
                    }
                    // The first item is selected and its details are requested directly, so the
                    // detail card always follows the new page.
                    LeagueListItemCtrl initCtrl = boxScrollList.GetItem(0).gameObject.GetComponent<LeagueListItemCtrl>();
                    initCtrl.SetSelect(true, true);
                    leagueListManagePanelCtrl.SendLoadLeagueDetail(initCtrl.League.Id);
                    if (!leagueListManagePanelCtrl.IsShowing)
                    {
                        this.leagueListManagePanelCtrl.ShowPanel();
                    }

                    // Replaced by every non-empty reply. Once the panel finishes coming in, it
                    // lays the items out again, and it skips that if the list has been cleared in
                    // the meantime.
                    leagueListManagePanelCtrl.OnPanelCompleteBring = () =>
                    {
                        if (this.boxScrollList.Count == 0)
                        {
                            return;
                        }
                        this.boxScrollList.RepositionItems();
                    };
                }

                break;
            case 1702:
                // Marks the incoming args as SHOW so that detailCtrl.InitItem draws the league
                // rather than the empty state.
                args.EnumST = LeagueListDetailCtrl.TYPE_ST.SHOW;
                LeagueData newItem = args.Data as LeagueData;

                // Replaces the cached league with the same Id and stops at the first match. If no
                // entry matches, the cached page is unchanged.
                for (int i = 0; i < this.leagueList.ItemList.Count; i++)
                {
                    LeagueData temp = leagueList.ItemList[i];
                    if (temp.Id == newItem.Id)
                    {
                        leagueList.ItemList[i] = newItem;
                        break;
                    }
                }

                // Applies the same update to the visible item with that Id, so its row shows the
                // new data.
                int changeCount = boxScrollList.Count;
                for (int i = 0; i < changeCount; i++)
                {
                    LeagueListItemCtrl itemCtrl =
                        boxScrollList.GetItem(i).gameObject.GetComponent<LeagueListItemCtrl>();
                    if (itemCtrl.League.Id == newItem.Id)
                    {
                        ChangeUIEventArgs arg = new ChangeUIEventArgs();
                        arg.Data = newItem;
                        itemCtrl.NeedUpdateItem(this, arg);
                        break;
                    }
                }

                // Passes this tab as the sender; the detail card casts it back to
                // LeagueListTabCtrl for the join button.
                detailCtrl.InitItem(this, args);
                if (!leagueListManagePanelCtrl.IsShowing)
                {
                    this.leagueListManagePanelCtrl.ShowPanel();
                }
                break;
            case 1705:
                // Shows the reply's text in a tip box whose close handler does nothing.
                TipBoxCtrl.Instance.Show(args.Data as string,
                    new Util.UIEventHandler(
                        (object sender1, ChangeUIEventArgs args1) =>
                        {

                        }), this, ChangeUIEventArgs.Empty);
                break;

            default:
                break;
        }

    }
    /// <summary>
    /// Stores the page, writes the localized page label with the current and maximum page, then
    /// updates the arrows.
    /// </summary>
    private void UpdatePage(int curPage, int maxPage)
    {
        currentPage = curPage;

        this.pageTitle.Text = string.Format(I18NManager.Instance.GetProp("lea.lealist.item.member.format"),
            curPage, maxPage);

        ControlPage(this.currentPage, maxPage);
    }

    public void ControlPage(int currentPage, int maxNum)
    {
        // Worked cases with maxNum 5: page 0 turns both arrows off; page 1 turns left off and
        // right on; page 3 turns both on; page 5 gives 5+1-5=1>0, so right turns off and left
        // turns on. Any maxNum below 2 turns both off.
        if (maxNum < 2)
            rightArrowBtn.controlIsEnabled = leftArrowBtn.controlIsEnabled = false;
        else if (currentPage == 0)
            rightArrowBtn.controlIsEnabled = leftArrowBtn.controlIsEnabled = false;
        else if (currentPage > 0 && currentPage - 2 < 0)
        {
            leftArrowBtn.controlIsEnabled = false;
            rightArrowBtn.controlIsEnabled = true;
        }
        else if (currentPage + 1 - maxNum > 0)
        {
            rightArrowBtn.controlIsEnabled = false;
            leftArrowBtn.controlIsEnabled = true;
        }
        else
            rightArrowBtn.controlIsEnabled = leftArrowBtn.controlIsEnabled = true;
    }

    /// <summary>
    /// 创建列表选项
    /// </summary>
    /// <param name="data">数据</param>
    /// <param name="index">索引</param>
    /// <returns></returns>
    private GameObject CreateListItem(LeagueData data, int index)
    {
        // Each item is named by its position. It receives OnPressItem as its send delegate, so a
        // selection change comes back to this tab.
        GameObject obj = Instantiate(itemPrefab) as GameObject;
        obj.name = "item" + index;
        LeagueListItemCtrl itemCtrl = obj.GetComponent<LeagueListItemCtrl>();
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Data = data;
        args.SendDelegate = OnPressItem;

        itemCtrl.InitItem(this, args);

        return obj;
    }

    /// <summary>
    /// These overrides only forward to the base class.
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
    }

    protected override void Awake()
    {
        base.Awake();
    }

    #endregion

}
