/*
 * Drives the PvP ranking tab, which has three toggles (total, month, week) and a name search.
 * Clicking a toggle, an arrow or the search button only sends a request through
 * RankManagerPanelCtrl. The request carries a server query type (total 3, month 2, week 1), a page
 * and the committed search name. A reply with id 1307 rebuilds the rows and refreshes the page
 * label, arrows and own rank. It then switches the toggles to the tab named by the reply's "type"
 * attribute, so the highlight follows the server, not the click. searchInputText.Data holds the
 * committed name, and Text holds the hint or what is typed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class PvpRankTabCtrl : AbstractTabPanelCtrl
{
    /// <summary>
    /// Values compared with each toggle's StateNum; ChangeTab leaves any toggle in the close state
    /// untouched.
    /// </summary>
    public const int BTN_TOGGLE_OFF = 0;
    public const int BTN_TOGGLE_ON = 1;
    public const int BTN_TOGGLE_CLOSE = 2;

    /// <summary>
    /// Tab indexes; they match positions in allTypeBtns and the Data values set in Init.
    /// </summary>
    public const int RANK_TAB_TOTAL = 0;
    public const int RANK_TAB_MONTH = 1;
    public const int RANK_TAB_WEEK = 2;

    /// <summary>
    /// GetSelectTab returns this when no toggle is on; the request switches match no case for it,
    /// so nothing is sent.
    /// </summary>
    public const int ERROR_TAB_INDEX = -1;  // errindex

    public SpriteText mailPanelTitle;

    public SpriteText sheetTitleRankText;
    public SpriteText sheetTitlePlayerText;
    public SpriteText sheetTitleLeagueText;
    public SpriteText sheetTitleLevelText;
    public SpriteText sheetTitleWinText;
    public SpriteText sheetTitleLoseText;

    public SpriteText page;

    public Transform[] insertPoint;
    public UIButton leftArrowBtn;
    public UIButton rightArrowBtn;
    public UIButton searchRankBtn;
    public UITextField searchInputText;
    public GameObject rankItemPrefab;

    public AttributeCompCtrl mineRank;

    public CustomUIToggle[] allTypeBtns;

    RankManagerPanelCtrl rankManagerPanelCtrl;
    List<PvpRankItemCtrl> allRankCtrls = new List<PvpRankItemCtrl>();

    /// <summary>
    /// The arrows step this before sending, and UpdatePage overwrites it with the reply's PageNo.
    /// </summary>
    private int currentPage;
    private PageList<PvpRankItemData> pageData = null;

    protected override void Awake()
    {
        base.Awake();
        rankManagerPanelCtrl = managerPanelCtrl as RankManagerPanelCtrl;
    }

    public override void Init()
    {
        base.Init();

        mailPanelTitle.Text = I18NManager.Instance.GetProp("rank.panel.2.title");

        // 玩家排名排序表格
        sheetTitleRankText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.player.sheetTitle.rank");
        sheetTitlePlayerText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.player.sheetTitle.player");
        sheetTitleLeagueText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.player.sheetTitle.leaname");
        sheetTitleLevelText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.player.sheetTitle.level");
        sheetTitleWinText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.pvp.sheetTitle.win");
        sheetTitleLoseText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.pvp.sheetTitle.lose");
        
        // 搜索文字
        searchInputText.SetCommitDelegate(OnSearchInputCommit);
        searchInputText.SetFocusDelegate(OnSearchInputFocus);

        searchRankBtn.SetValueChangedDelegate(OnSearchRankBtnPressed);

        // 默认提示字符串
        searchInputText.Text = I18NManager.Instance.GetProp("rank.player.input.default.text");

        // 翻页按钮
        leftArrowBtn.SetValueChangedDelegate(OnLeftArrowBtnPressed);
        rightArrowBtn.SetValueChangedDelegate(OnRightArrowBtnPressed);

        for (int i = 0; i < allTypeBtns.Length; i++)
        {
            // Toggle i stores i as its Data, which OnTabSelectChanged reads back as the tab index,
            // and takes its label from the key "rank.pvp.allbtn." plus i.
            allTypeBtns[i].Data = i;
            allTypeBtns[i].SetValueChangedDelegate(OnTabSelectChanged);
            allTypeBtns[i].Text = I18NManager.Instance.GetProp("rank.pvp.allbtn." + i);
        }
    }

    /// <summary>
    /// Returns the index of the first toggle in the on state, or ERROR_TAB_INDEX if none is on.
    /// </summary>
    int GetSelectTab()
    {
        for (int i = 0; i < allTypeBtns.Length; i++)
        {
            int state = allTypeBtns[i].StateNum;

            if (state != BTN_TOGGLE_ON)
            {
                continue;
            }

            return i; ;
        }

        return ERROR_TAB_INDEX;
    }

    void OnTabSelectChanged(IUIObject uiObj)
    {
        int curSelectIndex = (int)((IEZDragDrop)uiObj).Data;

        // Clicking the tab that is already on sends no request.
        if (allTypeBtns[curSelectIndex].StateNum == BTN_TOGGLE_ON) return;

        // A tab switch loads the unfiltered list, so the committed search name no longer applies.
        searchInputText.Data = null;

        // Maps the tab index to a query type: total 0+3=3, month 1+1=2, week 2-1=1. Each switch
        // asks for page 0 with no name filter. Toggle states are not changed here; the reply
        // changes them.
        switch (curSelectIndex)
        {
            case RANK_TAB_TOTAL:
                rankManagerPanelCtrl.SendLoadPvpSearch(RANK_TAB_TOTAL + 3, 0, string.Empty);
                break;
            case RANK_TAB_MONTH:
                rankManagerPanelCtrl.SendLoadPvpSearch(RANK_TAB_MONTH + 1, 0, string.Empty);
                break;
            case RANK_TAB_WEEK:
                rankManagerPanelCtrl.SendLoadPvpSearch(RANK_TAB_WEEK - 1, 0, string.Empty);
                break;
        }
    }

    /// <summary>
    /// Runs on each 1307 reply whose type is known. It finds the tab that is on now, runs
    /// ReleaseLastPage for it, switches the toggles to the target and resets the search text.
    /// </summary>
    void ChangeTabLogic(int targetTabIndex, bool force)
    {
        int sourceTabIndex = GetSelectTab();

        if (sourceTabIndex != ERROR_TAB_INDEX)
        {
            ReleaseLastPage(sourceTabIndex);
        }

        ChangeTab(targetTabIndex, sourceTabIndex, true);

        // 处理数据响应
        FireChangeTabUI(this, new ChangeUIEventArgs(targetTabIndex));

    }
    
    
    private void FireChangeTabUI(object sender, ChangeUIEventArgs args)
    {
        // Only Text goes back to the hint. Data keeps the committed name, so arrows after a search
        // keep paging the filtered list.
        searchInputText.Text = I18NManager.Instance.GetProp("rank.player.input.default.text");
    }

    /// <summary>
    /// Turns on the target toggle and turns off every other toggle, skipping any in the close state
    /// so it stays closed.
    /// </summary>
    public void ChangeTab(int targetTabIndex, int lastTabIndex, bool force)
    {
        for (int i = 0; i < allTypeBtns.Length; i++)
        {
            if (allTypeBtns[i].StateNum == BTN_TOGGLE_CLOSE) continue;

            if (targetTabIndex == i)
            {
                allTypeBtns[i].SetToggleState(BTN_TOGGLE_ON, force);
            }
            else
            {
                allTypeBtns[i].SetToggleState(BTN_TOGGLE_OFF, force);
            }
        }
    }

    private void ReleaseLastPage(int tabIndex)
    {
    }

    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
        allRankCtrls.Clear();
        // The toggles and the committed search name in Data are left as they are.
        pageData = null;
        currentPage = 0;
    }

    // click event
    private void OnLeftArrowBtnPressed(IUIObject uiObj)
    {
        // E.g. on page 3 this asks for page 2 under the tab that is on.
        currentPage -= 1;

        int type = GetSelectTab();

        // The committed name comes from Data, not the displayed hint; null becomes an empty
        // string.
        string searchName = searchInputText.Data as string;

        searchName = string.IsNullOrEmpty(searchName) ? string.Empty : searchName;

        switch (type)
        {
            case RANK_TAB_TOTAL: {
                    rankManagerPanelCtrl.SendLoadPvpSearch(RANK_TAB_TOTAL + 3, currentPage, searchName);
                    break;
                }

            case RANK_TAB_MONTH: {
                    rankManagerPanelCtrl.SendLoadPvpSearch(RANK_TAB_MONTH + 1, currentPage, searchName);
                    break;
                }

            case RANK_TAB_WEEK:
                {
                    rankManagerPanelCtrl.SendLoadPvpSearch(RANK_TAB_WEEK - 1, currentPage, searchName);
                    break;
                }
        }
    }

    private void OnRightArrowBtnPressed(IUIObject uiObj)
    {
        currentPage += 1;

        int type = GetSelectTab();

        string searchName = searchInputText.Data as string;

        searchName = string.IsNullOrEmpty(searchName) ? string.Empty : searchName;

        switch (type)
        {
            case RANK_TAB_TOTAL:
                {
                    rankManagerPanelCtrl.SendLoadPvpSearch(RANK_TAB_TOTAL + 3, currentPage, searchName);
                    break;
                }

            case RANK_TAB_MONTH:
                {
                    rankManagerPanelCtrl.SendLoadPvpSearch(RANK_TAB_MONTH + 1, currentPage, searchName);
                    break;
                }

            case RANK_TAB_WEEK:
                {
                    rankManagerPanelCtrl.SendLoadPvpSearch(RANK_TAB_WEEK - 1, currentPage, searchName);
                    break;
                }
        }
    }

    private void OnSearchRankBtnPressed(IUIObject uiObj)
    {
        string searchName = searchInputText.Data as string;

        searchName = string.IsNullOrEmpty(searchName) ? string.Empty : searchName;

        // A search restarts at page 0 under the current tab's query type.
        int type = GetSelectTab();

        switch (type)
        {
            case RANK_TAB_TOTAL:
                {
                    rankManagerPanelCtrl.SendLoadPvpSearch(RANK_TAB_TOTAL + 3, 0, searchName);
                    break;
                }

            case RANK_TAB_MONTH:
                {
                    rankManagerPanelCtrl.SendLoadPvpSearch(RANK_TAB_MONTH + 1, 0, searchName);
                    break;
                }

            case RANK_TAB_WEEK:
                {
                    rankManagerPanelCtrl.SendLoadPvpSearch(RANK_TAB_WEEK - 1, 0, searchName);
                    break;
                }
        }
    }

    private void UpdatePage(int curPage, int maxPage)
    {
        currentPage = curPage;
        // The format string receives curPage as {0} and maxPage as {1}.
        page.Text = string.Format(I18NManager.Instance.GetProp("mail.mailbox.page.format"), curPage, maxPage);
        ControlPage(currentPage, maxPage);
    }

    // 数据响应
    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        int msgId = args.Id;
        switch (msgId)
        {
            case 1307: {
                    pageData = args.Data as PageList<PvpRankItemData>;
                    ClearList();
                    allRankCtrls.Clear();

                    if (pageData.ItemList.Count > 0)
                    {
                        for (int i = 0; i < pageData.ItemList.Count; i++)
                        {
                            PvpRankItemCtrl item = CreateRankItem(pageData.ItemList[i], i);
                            // Row i goes under insertPoint[i], so a page must not hold more items
                            // than there are insert points. Scale and position are reset after
                            // parenting.
                            item.transform.parent = insertPoint[i];
                            item.transform.localScale = Vector3.one;
                            item.transform.localPosition = Vector3.zero;
                            allRankCtrls.Add(item);
                        }

                        UpdatePage(pageData.PageNo, pageData.PageCount);

                    }
                    else
                    {
                        UpdatePage(pageData.PageNo, pageData.PageCount);
                    }

                    // Attr "type" must hold a boxed int for this cast. Its value maps back to a
                    // tab: 3 to total, 2 to month and 1 to week. Any other value leaves the
                    // toggles and the search text unchanged.
                    var queryType = (int)pageData.Attr["type"];
                    var rank = pageData.Attr["mine"] as string;
                    mineRank.SetRightText("[#000000]" + rank);
                    switch (queryType) {
                        case 2:
                            ChangeTabLogic(RANK_TAB_MONTH, false);
                            break;
                        case 3:
                            ChangeTabLogic(RANK_TAB_TOTAL, false);
                            break;
                        case 1:
                            ChangeTabLogic(RANK_TAB_WEEK, false);
                            break;
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Checks run in order. Fewer than 2 pages, or page 0, disables both arrows. Page 1 enables
    /// only the right arrow, a page of maxNum or more enables only the left, and any other page
    /// enables both. With maxNum 4: page 1 gives right only, page 2 both, and page 4 left only.
    /// </summary>
    public void ControlPage(int currentPage, int maxNum)
    {
        if (maxNum < 2)
        {
            leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
            return;
        }

        if (currentPage == 0)
        {
            leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
            return;
        }

        if (currentPage > 0 && currentPage - 2 < 0)
        {
            leftArrowBtn.controlIsEnabled = false;
            rightArrowBtn.controlIsEnabled = true;
            return;
        }

        if (currentPage + 1 - maxNum > 0)
        {
            rightArrowBtn.controlIsEnabled = false;
            leftArrowBtn.controlIsEnabled = true;
            return;
        }

        leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = true;
    }

    private void ClearList()
    {
        for (int i = 0; i < insertPoint.Length; i++)
        {
            // Only the first child of each insert point is destroyed, which is where UpdateContent
            // places a row. Unity's Destroy takes effect at the end of the frame, so the old row
            // is still a child when the new one is added.
            if (insertPoint[i].GetChildCount() != 0)
            {
                GameObject.Destroy(insertPoint[i].GetChild(0).gameObject);
            }

        }
    }

    PvpRankItemCtrl CreateRankItem(PvpRankItemData data, int index)
    {
        GameObject itemGo = GameObject.Instantiate(rankItemPrefab) as GameObject;
        PvpRankItemCtrl itemCtrl = itemGo.GetComponent<PvpRankItemCtrl>();

        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Data = data;
        // No selection callback is set, so rows here only display their data.
        arg.Id = index;

        itemCtrl.FlushContent(this, arg);

        return itemCtrl;
    }

    void OnSearchInputFocus(UITextField field)
    {
        // Focus clears only the shown text; Data keeps the last committed name.
        field.Text = string.Empty;
    }

	public void OnSearchInputCommit(IKeyFocusable control)
	{
		// Newlines are removed and at most 10 characters are kept, e.g. "abc\ndefghijklm" becomes
		// "abcdefghij". The result goes into both Text and Data.
		StringBuilder sb = new StringBuilder(control.Content);
		sb = sb.Replace("\n", string.Empty);
		searchInputText.Text = sb.ToString(0, sb.Length > 10 ? 10 : sb.Length);
		searchInputText.Data = searchInputText.Text;
    }
}
