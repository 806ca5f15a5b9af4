/*
 * Runs the league ranking tab. It sends page and name-search requests through
 * SendLoadLeagueSearch, and it rebuilds the rows when UpdateContent gets a reply with Id 1309. A
 * reply replaces pageData, removes the old rows from insertPoint and creates one
 * LeagueRankItemCtrl per item. It then updates the page label, the arrow buttons and the player's
 * own rank. The arrows step currentPage by one and send the committed search name from
 * searchInputText.Data, which holds at most 7 characters. Rows cannot be selected.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLix;
using SelveLix.Data;

public class LeagueRankTabCtrl : AbstractTabPanelCtrl
{
    public SpriteText mailPanelTitle;
    public SpriteText sheetTitleIDText;
    public SpriteText sheetTitleNameText;
	public SpriteText sheetTitleAdminNameText;
	public SpriteText sheetTitleRankText;
	public SpriteText sheetTitleHonourText;
	public SpriteText page;
	public Transform[] insertPoint;
	public UIButton leftArrowBtn;
	public UIButton rightArrowBtn;
    public UIButton searchRankBtn;
	public UITextField searchInputText;
	public GameObject rankItemPrefab;
    public AttributeCompCtrl mineRank;

	private RankManagerPanelCtrl rankManagerPanelCtrl;
	/// <summary>
	/// Page last reported by the server or stepped by the arrow buttons.
	/// </summary>
	private int currentPage;
	private PageList<LeagueRankItemData> pageData;
	private List<LeagueRankItemCtrl> allRankCtrls = new List<LeagueRankItemCtrl>();

	protected override void Awake ()
	{
		base.Awake();
		rankManagerPanelCtrl = this.managerPanelCtrl as RankManagerPanelCtrl;
	}
	
	public override void Init()
	{
		base.Init();	
		
		this.mailPanelTitle.Text = I18NManager.Instance.GetProp("rank.panel.1.title");
        this.sheetTitleIDText.Text ="[#ffffff]" +I18NManager.Instance.GetProp("rank.league.sheetTitle.id");
        this.sheetTitleNameText.Text ="[#ffffff]"+ I18NManager.Instance.GetProp("rank.league.sheetTitle.name");
        this.sheetTitleAdminNameText.Text ="[#ffffff]"+I18NManager.Instance.GetProp("rank.league.sheetTitle.adminname");
        this.sheetTitleRankText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("rank.league.sheetTitle.rank");
        this.sheetTitleHonourText.Text ="[#ffffff]"+ I18NManager.Instance.GetProp("rank.league.sheetTitle.honour");
		
		this.searchInputText.SetCommitDelegate(OnSearchInputCommit);
		this.searchInputText.SetFocusDelegate(OnSearchInputFocus);
        this.searchRankBtn.SetValueChangedDelegate(OnSearchRankBtnPressed);
        this.searchInputText.Text = I18NManager.Instance.GetProp("rank.player.input.default.text");
        this.leftArrowBtn.SetValueChangedDelegate(OnLeftArrowBtnPressed);
        this.rightArrowBtn.SetValueChangedDelegate(OnRightArrowBtnPressed);
	}
    /// <summary>
    /// Resets the list and the page, so a reopened tab starts at page 0. The row objects stay under
    /// insertPoint until ClearList runs.
    /// </summary>
    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
        this.allRankCtrls.Clear();
        this.pageData = null;
        this.currentPage = 0;
    }

    private void OnLeftArrowBtnPressed(IUIObject uiObj)
	{
		// The request carries the new page. The reply's PageNo then overwrites currentPage in
		// UpdatePage.
		this.currentPage = currentPage - 1;
		// The name comes from the committed Data, not the field's shown text. A null name is sent
		// as an empty string.
		string searchName = (searchInputText).Data as string;
		this.rankManagerPanelCtrl.SendLoadLeagueSearch(currentPage, string.IsNullOrEmpty(searchName) ? string.Empty : searchName);
	}
	
	private void OnRightArrowBtnPressed(IUIObject uiObj)
	{
		this.currentPage = currentPage + 1;
		string searchName = (searchInputText).Data as string;
		this.rankManagerPanelCtrl.SendLoadLeagueSearch(currentPage, string.IsNullOrEmpty(searchName) ? string.Empty : searchName);
	}
	

	
	private void OnSearchRankBtnPressed(IUIObject uiObj)
	{

		string searchName = (searchInputText).Data as string;
		searchName = string.IsNullOrEmpty(searchName) ? string.Empty : searchName;
		// A new search restarts at page 0.
		this.rankManagerPanelCtrl.SendLoadLeagueSearch(0, searchName);
	}

	
    
    private void UpdatePage(int curPage, int maxPage)
    {
		this.currentPage = curPage;
        this.page.Text = string.Format(I18NManager.Instance.GetProp("mail.mailbox.page.format"), curPage, maxPage);
		ControlPage(currentPage,maxPage);
    }
	
	
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{

	}
	
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		switch (args.Id)
		{
		// Only reply Id 1309 is handled, and any other Id is ignored.
		case 1309:
			this.pageData = args.Data as PageList<LeagueRankItemData>;
			ClearList();
			this.allRankCtrls.Clear();
			if (this.pageData.ItemList.Count > 0)
			{
				for (int i = 0; i < this.pageData.ItemList.Count; i++)
				{
					LeagueRankItemCtrl rankCtrl = CreateRankItem(this.pageData.ItemList[i], i);
					// Row i goes under insertPoint[i], so ItemList cannot be longer than
					// insertPoint.
					rankCtrl.transform.parent = this.insertPoint[i];
					rankCtrl.transform.localScale = Vector3.one;
					rankCtrl.transform.localPosition = Vector3.zero;
					this.allRankCtrls.Add(rankCtrl);
				}
				
				UpdatePage(this.pageData.PageNo, this.pageData.PageCount);
			}
			else
			{
				UpdatePage(this.pageData.PageNo, this.pageData.PageCount);
			}
            // The player's own rank arrives in the page attribute "mine" and is shown with the
            // black colour tag.
            string mineRankStr = this.pageData.Attr["mine"] as string;
			this.mineRank.SetRightText("[#000000]" + mineRankStr);
			break;
		}
	}
	
	/// <summary>
	/// The first matching branch wins. Fewer than 2 pages, or page 0, disables both arrows. Page 1
	/// enables only the right arrow. A page above maxNum - 1 enables only the left arrow, and
	/// otherwise both are enabled. With maxNum 3, page 2 gives 2+1-3 = 0, so both stay enabled.
	/// </summary>
	public void ControlPage(int currentPage, int maxNum)
	{
        //第0页，左按钮不可点击
		if(maxNum < 2)
		{
			this.leftArrowBtn.controlIsEnabled = this.rightArrowBtn.controlIsEnabled = false;
		}
		else if (currentPage == 0)
		{
		    this.leftArrowBtn.controlIsEnabled = this.rightArrowBtn.controlIsEnabled = false;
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
			this.leftArrowBtn.controlIsEnabled = this.rightArrowBtn.controlIsEnabled = true;
		}
	}
    
	
	private void ClearList()
	{
		for (int i = 0; i < this.insertPoint.Length; i++)
		{
			// Only child 0 is destroyed, which matches the single row UpdateContent places under
			// each insert point.
			if(this.insertPoint[i].GetChildCount()!=0)
			{
				Destroy(this.insertPoint[i].GetChild(0).gameObject);
			}
		}
	}
	
	private LeagueRankItemCtrl CreateRankItem(LeagueRankItemData data, int index)
	{
		GameObject go = Instantiate(rankItemPrefab) as GameObject;
		LeagueRankItemCtrl itemCtrl = go.GetComponent<LeagueRankItemCtrl>();

		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = data;
        args.Id = index;
		// The row gets the item and its index but no SendDelegate, so it has no click handler.
		itemCtrl.FlushContent(this, args);
		return itemCtrl;
	}

	private void OnSearchInputFocus(UITextField field)
	{
		// Focusing the field clears it, including the default hint text set in Init.
		field.Text = string.Empty;
	}

    public void OnSearchInputCommit(IKeyFocusable control)
    {
        // Newlines are removed and the text is cut to 7 characters: "league\nname" becomes
        // "leaguename", then "leaguen". The result also goes into Data for the search and arrow
        // handlers.
        System.Text.StringBuilder searchResult = new System.Text.StringBuilder(control.Content);
        searchResult = searchResult.Replace("\n", string.Empty);
        this.searchInputText.Text = searchResult.ToString(0, searchResult.Length > 7 ? 7 : searchResult.Length);
        this.searchInputText.Data = this.searchInputText.Text;
    }
}
