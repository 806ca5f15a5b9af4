/*
 * Shows one page of sgame rankings inside the rank panel, with three toggles that choose the
 * ranking (sgid), left and right page arrows, and a name search. Every click only sends a request
 * through RankManagerPanelCtrl, and nothing on screen changes until the reply arrives.
 * UpdateContent then rebuilds the rows under fixed insert points, updates the page label and
 * arrows, and selects the toggle that matches the reply's sgid. The committed search text is kept
 * in searchInputText.Data and reused by paging and search, while the field's Text shows the prompt
 * or what is being typed.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SgameRankTabCtrl : AbstractTabPanelCtrl
{
	/// <summary>
	/// Toggle state numbers compared with StateNum; ChangeTab skips any toggle in state 2, so it
	/// keeps that state.
	/// </summary>
	public const int BTN_TOGGLE_OFF = 0;
	public const int BTN_TOGGLE_ON = 1;
	public const int BTN_TOGGLE_CLOSE = 2;

	/// <summary>
	/// Toggle indices. The sgid sent for each is 2, 3 and 1 respectively, and UpdateContent maps
	/// the reply's sgid back the same way.
	/// </summary>
	public const int RANK_TAB_PICK_GOLD = 0;
	public const int RANK_TAB_FALL_STONE = 1;
	public const int RANK_TAB_ROLL_STONE = 2;

    public const int ERROR_TAB_INDEX = -1;

	public SpriteText mailPanelTitle;

	public SpriteText sheetTitleRankText;
	public SpriteText sheetTitlePlayerText;
	public SpriteText sheetTitleLevelText;
	public SpriteText sheetTitleScoreText;
    public SpriteText page;
	
	// 通过写死的位置定义可读性比Instantiate强
	public Transform[] insertPoint;
	
	// 编辑器定义
	public UIButton leftArrowBtn;
	public UIButton rightArrowBtn;
	public UIButton searchRankBtn;
	
	public UITextField searchInputText;
	
	public GameObject rankItemPrefab;
	
	public AttributeCompCtrl mineRank;
	
	public CustomUIToggle[] allTypeBtns;
	
	private RankManagerPanelCtrl rankManagerPanelCtrl;
	
	// 当前页数
	private int currentPage;

    // 当前显示列表容器
	private PageList<SgameRankItemData> pageData;

    // 当前显示列表的控制器数据！
    private List<SgameRankItemCtrl> allRankCtrls = new List<SgameRankItemCtrl> ();
	
	protected override void Awake ()
	{
		base.Awake ();
		
		// All requests from this tab go through this reference, so managerPanelCtrl must be a
		// RankManagerPanelCtrl.
		this.rankManagerPanelCtrl = this.managerPanelCtrl as RankManagerPanelCtrl;
	}
	
	public override void Init ()
	{
		base.Init ();
		
		this.mailPanelTitle.Text = I18NManager.Instance.GetProp ("rank.panel.3.title");
		
		this.sheetTitleRankText.Text = "[#ffffff]" + I18NManager.Instance.GetProp ("rank.player.sheetTitle.rank");
		this.sheetTitlePlayerText.Text = "[#ffffff]" + I18NManager.Instance.GetProp ("rank.player.sheetTitle.player");
		this.sheetTitleLevelText.Text = "[#ffffff]" + I18NManager.Instance.GetProp ("rank.player.sheetTitle.level");
		this.sheetTitleScoreText.Text = "[#ffffff]" + I18NManager.Instance.GetProp ("rank.sgame.sheetTitle.score");
		
		this.searchInputText.SetCommitDelegate (OnSearchInputCommit);
		this.searchInputText.SetFocusDelegate (OnSearchInputFocus);
		
		this.searchRankBtn.SetValueChangedDelegate (OnSearchRankBtnPressed);
		
		this.searchInputText.Text = I18NManager.Instance.GetProp ("rank.player.input.default.text");
		
		this.leftArrowBtn.SetValueChangedDelegate (OnLeftArrowBtnPressed);
		this.rightArrowBtn.SetValueChangedDelegate (OnRightArrowBtnPressed);

		// Each toggle stores its own index in Data, which OnTabSelectChanged reads back; the
		// labels come from rank.sgame.allbtn.0 to .2.
		for (int i = 0; i<allTypeBtns.Length; i++) {
			allTypeBtns[i].Data = i;
			allTypeBtns[i].SetValueChangedDelegate (OnTabSelectChanged);
			allTypeBtns[i].Text = I18NManager.Instance.GetProp ("rank.sgame.allbtn." + i);
		}
	}
	
	/// <summary>
	/// Returns the index of the first toggle whose StateNum is on, or -1 if none is.
	/// </summary>
	private int GetSelectTab()
	{
		for (int i=0; i<allTypeBtns.Length; i++) {
			int btnState = allTypeBtns[i].StateNum;
			if (btnState != BTN_TOGGLE_ON)
				continue;
			return i;
		}
		return ERROR_TAB_INDEX;
	}
	
	void OnTabSelectChanged (IUIObject uiObj)
	{
		// A click does not change the selection directly. It sends a request with that toggle's
		// sgid, and the reply's sgid later selects the toggle through ChangeTabLogic. Clicking a
		// toggle that is already on does nothing.
		int targetTabIndex = (int)(uiObj as IEZDragDrop).Data;
		if (this.allTypeBtns[targetTabIndex].StateNum == BTN_TOGGLE_ON)
			return;
		// A tab switch loads the unfiltered list, so the committed search name no longer applies.
		this.searchInputText.Data = null;
		switch (targetTabIndex) {
		case RANK_TAB_PICK_GOLD :
			this.rankManagerPanelCtrl.SendLoadSgameSearch (2, 0, string.Empty);
			break;
		case RANK_TAB_FALL_STONE :
			this.rankManagerPanelCtrl.SendLoadSgameSearch (3, 0, string.Empty);
			break;
		case RANK_TAB_ROLL_STONE :
			this.rankManagerPanelCtrl.SendLoadSgameSearch (1, 0, string.Empty);
			break;
		}
	}

	/// <summary>
	/// Called from UpdateContent after each sgame reply: turns the target toggle on and the others
	/// off, then resets the search field to its prompt text.
	/// </summary>
	private void ChangeTabLogic(int targetTabIndex, bool force)
	{
		int lastTabIndex = GetSelectTab ();
		if (lastTabIndex != ERROR_TAB_INDEX) {
			ReleaseLastPage (lastTabIndex);
		}
		ChangeTab (targetTabIndex, lastTabIndex, true);
		FireChangeTabUI (this,new ChangeUIEventArgs (targetTabIndex));
	}

	private void FireChangeTabUI (object sender, ChangeUIEventArgs args)
    {
        this.searchInputText.Text = I18NManager.Instance.GetProp ("rank.player.input.default.text");
    }
	
	public void ChangeTab (int targetTabIndex, int lastTabIndex, bool force)
	{
		for (int i=0; i<allTypeBtns.Length; i++) {
			if (allTypeBtns[i].StateNum == BTN_TOGGLE_CLOSE)
				continue;
			if (targetTabIndex == i) {
				allTypeBtns[i].SetToggleState (BTN_TOGGLE_ON, force);
				continue;
			} else {
				allTypeBtns[i].SetToggleState (BTN_TOGGLE_OFF, force);
			}
		}
	}
	
	private void ReleaseLastPage (int tabIndex)
	{
	}

	public override void OnTabPanelClosed ()
	{
		base.OnTabPanelClosed ();
        
		// Drops the row controllers and page data and resets the page to 0; the row objects under
		// insertPoint remain until ClearList runs on the next reply.
		this.allRankCtrls.Clear ();
		this.pageData = null;
        this.currentPage = 0;
	}
	
	// 向左翻按钮
	private void OnLeftArrowBtnPressed (IUIObject uiObj)
	{
        // The page is changed before the request is built. UpdatePage later overwrites currentPage
        // with the page number the reply reports, so the reply's value wins.
        this.currentPage--;
		// Uses the committed search in Data rather than Text, which may hold the prompt; null or
		// empty becomes an empty name.
		string searchInput = this.searchInputText.Data as string;
		searchInput = string.IsNullOrEmpty(searchInput) ? string.Empty : searchInput;
		// If no toggle is on, GetSelectTab returns -1, no case matches, and no request is sent
		// even though currentPage has moved.
		int tab = GetSelectTab ();
		switch (tab) {
		case RANK_TAB_PICK_GOLD :
			this.rankManagerPanelCtrl.SendLoadSgameSearch (2, this.currentPage, searchInput);
			break;
		case RANK_TAB_FALL_STONE :
			this.rankManagerPanelCtrl.SendLoadSgameSearch (3, this.currentPage, searchInput);
			break;
		case RANK_TAB_ROLL_STONE :
			this.rankManagerPanelCtrl.SendLoadSgameSearch (1, this.currentPage, searchInput);
			break;
		}
	}
	
	// 向右翻按钮
	private void OnRightArrowBtnPressed (IUIObject uiObj)
	{
        // Same as the left arrow, one page forward: from page 2 it requests page 3 for the
        // selected toggle's sgid.
        this.currentPage++;
		string searchInput = this.searchInputText.Data as string;
		searchInput = string.IsNullOrEmpty(searchInput) ? string.Empty : searchInput;
		int tab = GetSelectTab ();
		switch (tab) {
		case RANK_TAB_PICK_GOLD :
			this.rankManagerPanelCtrl.SendLoadSgameSearch (2, this.currentPage, searchInput);
			break;
		case RANK_TAB_FALL_STONE :
			this.rankManagerPanelCtrl.SendLoadSgameSearch (3, this.currentPage, searchInput);
			break;
		case RANK_TAB_ROLL_STONE :
			this.rankManagerPanelCtrl.SendLoadSgameSearch (1, this.currentPage, searchInput);
			break;
		}
	}
	
	// 搜索按钮
	private void OnSearchRankBtnPressed (IUIObject uiObj)
	{
		string searchInput = this.searchInputText.Data as string;
		searchInput = string.IsNullOrEmpty(searchInput) ? string.Empty : searchInput;
		int tab = GetSelectTab ();
		switch (tab) {
		case RANK_TAB_PICK_GOLD :
			// A search always restarts at page 0.
			this.rankManagerPanelCtrl.SendLoadSgameSearch (2, 0, searchInput);
			break;
		case RANK_TAB_FALL_STONE :
			this.rankManagerPanelCtrl.SendLoadSgameSearch (3, 0, searchInput);
			break;
		case RANK_TAB_ROLL_STONE :
			this.rankManagerPanelCtrl.SendLoadSgameSearch (1, 0, searchInput);
			break;
		}
	}
	
	// 页面更新
	private void UpdatePage (int curPage, int maxPage)
	{
		this.currentPage = curPage;
		// The localized format string receives curPage and maxPage as its two arguments.
		this.page.Text = string.Format (I18NManager.Instance.GetProp ("mail.mailbox.page.format"), curPage, maxPage);
		ControlPage (this.currentPage, maxPage);
	}
	
	// 显示搜到的数据
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{
	}

	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		// Only sgame replies are handled; a flush with any other command id leaves this tab
		// unchanged.
		int cmd = args.Id;
        switch (cmd) {
		case RankManagerPanelCtrl.CMD_SGAME_SEARCH :
			this.pageData = args.Data as PageList<SgameRankItemData>;
			
			// 清除原来的item栏
            this.ClearList ();
            this.allRankCtrls.Clear ();
			
			if (this.pageData.ItemList.Count > 0) {
				for (int i=0; i<pageData.ItemList.Count; i++) {
					SgameRankItemCtrl itemObj = this.CreateRankItem (this.pageData.ItemList[i], i);
					// Row i is parented to insertPoint[i], so insertPoint needs at least as many
					// entries as a page has items.
					itemObj.transform.parent = this.insertPoint[i];
					itemObj.transform.localScale = Vector3.one;
					itemObj.transform.localPosition = Vector3.zero;
					this.allRankCtrls.Add (itemObj);
				}
				this.UpdatePage (this.pageData.PageNo, this.pageData.PageCount);
			} else {
				this.UpdatePage (this.pageData.PageNo, this.pageData.PageCount);
			}
			
			// This unboxing cast relies on LoadSgameSearch storing sgid as an int.
			int sgid = (int)this.pageData.Attr["sgid"];
			string mine = this.pageData.Attr["mine"] as string;
			this.mineRank.SetRightText ("[#000000]" + mine);

            // Maps the reply's sgid back to a toggle: 3 to index 1, 2 to index 0 and 1 to index 2.
            // Any other sgid leaves the toggles as they are.
            switch (sgid)
            {
                case 3:
                    ChangeTabLogic(1, false);
					break;
                case 2:
                    ChangeTabLogic(0, false);
                    break;
                case 1:
                    ChangeTabLogic(2, false);
                    break;
            }
			break;
		}
	}

    /// <summary>
    /// With maxNum 5, page 1 enables only the right arrow, page 5 only the left, and pages 2 to 4
    /// both. A page count below 2, or page 0, disables both.
    /// </summary>
    public void ControlPage(int currentPage, int maxNum)
    {
        if (maxNum < 2)
        {
            this.leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
        }
        else if (currentPage == 0)
        {
            this.leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
        }
        else if (currentPage > 0 && currentPage - 2 < 0)
        {
            this.leftArrowBtn.controlIsEnabled = false;
            this.rightArrowBtn.controlIsEnabled = true;
        }
        else if (currentPage + 1 - maxNum > 0)
        {
            this.rightArrowBtn.controlIsEnabled = false;
            this.leftArrowBtn.controlIsEnabled = true;
        }
        else
        {
            this.leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = true;
        }
    }

    /// <summary>
    /// 清除页面上现有的列表  
    /// </summary>
    private void ClearList()
    {
        for (int i = 0; i < this.insertPoint.Length; i++)
        {
            if (this.insertPoint[i].GetChildCount() != 0)
            {
                // Only the first child of each insert point is destroyed, matching the single row
                // UpdateContent parents to it.
                Destroy(this.insertPoint[i].GetChild(0).gameObject);
            }
        }
    }

	private SgameRankItemCtrl CreateRankItem (SgameRankItemData data, int index)
	{
		// The new row fills itself from args through FlushContent; the caller then parents and
		// positions it.
		GameObject itemObj = Instantiate (this.rankItemPrefab) as GameObject;
		SgameRankItemCtrl script = itemObj.GetComponent<SgameRankItemCtrl> ();
		ChangeUIEventArgs args = new ChangeUIEventArgs ();
		args.Data = data;
		args.Id = index;
		script.FlushContent (this, args);
		return script;
	}
	
	// 输入框单击
	private void OnSearchInputFocus (UITextField field)
	{
		// Clearing on focus removes the prompt before typing; Data, the committed search, is left
		// unchanged.
		field.Text = string.Empty;
	}
	
	// 输入框提交
	public void OnSearchInputCommit (IKeyFocusable control)
	{
		// Newlines are removed and the text is cut to its first 10 characters, so a 14-character
		// entry keeps 10. The result becomes both the shown text and the committed search in Data.
		StringBuilder builder = new StringBuilder (control.Content);
        builder = builder.Replace("\n",string.Empty);
        this.searchInputText.Text = builder.ToString(0, builder.Length > 10 ? 10 : builder.Length);
        this.searchInputText.Data = this.searchInputText.Text;
	}
	
}
