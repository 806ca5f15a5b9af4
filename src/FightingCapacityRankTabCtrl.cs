/*
 * Runs the fighting-capacity ranking tab. It sends page and name-search requests through
 * RankManagerPanelCtrl, and it rebuilds the rows when UpdateContent gets a reply with Id 1311. A
 * reply replaces pageData, destroys the old rows under insertPoint, creates one
 * FightingCapacityRankItemCtrl per item and selects the first. The arrow buttons move currentPage
 * by one and send the search name that OnSearchInputCommit stored in searchInputText.Data.
 * selectIndex follows the row picked in OnItemSelectChanged and decides whose city name the mail
 * button uses.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLix;
using SelveLix.Data;

public class FightingCapacityRankTabCtrl : AbstractTabPanelCtrl
{
    public SpriteText mailPanelTitle;
    public SpriteText sheetTitleRankText;
    public SpriteText sheetTitlePlayerNameText;
	public SpriteText sheetTitleFightingText;
	public SpriteText sheetTitleGeneralFightingCapacityText;
	public SpriteText sheetTitleGeneralNameText;
	public SpriteText page;
	public Transform[] insertPoint;
	public UIButton leftArrowBtn;
	public UIButton rightArrowBtn;
    public UIButton sendMailBtn;
    public UIButton searchRankBtn;
	public UITextField searchInputText;
	public GameObject rankItemPrefab;
    public AttributeCompCtrl mineRank;

	private RankManagerPanelCtrl rankManagerPanelCtrl;
	private List<FightingCapacityRankItemCtrl> allRankCtrls = new List<FightingCapacityRankItemCtrl>();
	private string searchName;
	/// <summary>
	/// Index of the selected row in allRankCtrls and in pageData.ItemList. It is reset to 0 on
	/// every new page and when the tab closes.
	/// </summary>
	private int selectIndex=0;
	private int currentPage=0;
	private PageList<FightingCapacityRankItemData> pageData;
	
	
	protected override void Awake ()
	{
		base.Awake();
		rankManagerPanelCtrl = this.managerPanelCtrl as RankManagerPanelCtrl;
	}
	
	public override void Init()
	{
		base.Init();	
		mailPanelTitle.Text = I18NManager.Instance.GetProp("rank.panel.4.title");
        sheetTitleRankText.Text = "[#ffffff]" +I18NManager.Instance.GetProp("rank.player.sheetTitle.rank");
        sheetTitlePlayerNameText.Text ="[#ffffff]"+ I18NManager.Instance.GetProp("rank.player.sheetTitle.player");
        sheetTitleGeneralNameText.Text ="[#ffffff]"+I18NManager.Instance.GetProp("rank.player.sheetTitle.generalname");
        sheetTitleFightingText.Text ="[#ffffff]"+ I18NManager.Instance.GetProp("rank.player.sheetTitle.fightingcapacity");
        sheetTitleGeneralFightingCapacityText.Text ="[#ffffff]"+I18NManager.Instance.GetProp("rank.player.sheetTitle.gfighting");
        mineRank.SetLeftText(I18NManager.Instance.GetProp("rank.player.mine.rank"));

		this.sendMailBtn.Text = I18NManager.Instance.GetProp("rank.player.btns.sendmailtext");
		this.sendMailBtn.SetValueChangedDelegate(OnSendMailBtnPressed);
		
		this.searchInputText.SetCommitDelegate(OnSearchInputCommit);
		this.searchInputText.SetFocusDelegate(OnSearchInputFocus);
        this.searchRankBtn.SetValueChangedDelegate(OnSearchRankBtnPressed);
        this.searchInputText.Text = I18NManager.Instance.GetProp("rank.player.input.default.text");
        this.leftArrowBtn.SetValueChangedDelegate(OnLeftArrowBtnPressed);
        this.rightArrowBtn.SetValueChangedDelegate(OnRightArrowBtnPressed);
	}

    /// <summary>
    /// Drops the row list and page state, so a reopened tab starts at page 0 with nothing selected.
    /// The row GameObjects stay under insertPoint until the next ClearList.
    /// </summary>
    public override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
        this.allRankCtrls.Clear();
        this.pageData = null;
        this.selectIndex = 0;
        this.currentPage = 0;
    }
	
	private void OnLeftArrowBtnPressed(IUIObject uiObj)
	{
		// The new page number goes into the request. When the reply arrives, UpdatePage overwrites
		// currentPage with the page number it carries.
		this.currentPage = currentPage - 1;
		// The search name comes from the field's Data, which is set on commit, not from its shown
		// Text. This keeps the default hint text out of requests. A null name is sent as an empty
		// string.
		string searchName = (searchInputText).Data as string;
		this.rankManagerPanelCtrl.SendLoadFightingCapacitySearch(currentPage, string.IsNullOrEmpty(searchName) ? string.Empty : searchName);
	}
	
	private void OnRightArrowBtnPressed(IUIObject uiObj)
	{
		this.currentPage = currentPage + 1;
		string searchName = (searchInputText).Data as string;
		this.rankManagerPanelCtrl.SendLoadFightingCapacitySearch(currentPage, string.IsNullOrEmpty(searchName) ? string.Empty : searchName);
	}

	private void OnSendMailBtnPressed(IUIObject uiObj)
	{
        // The handler returns early on an empty page. pageData must already hold a reply before
        // this button can work.
        if (this.pageData.ItemList.Count == 0)
		{
			return;
		}
        MailManagerPanelCtrl mailManagerPanelCtrl = ResourceLoader.Instance.GetObjectOf<MailManagerPanelCtrl>();
		if (mailManagerPanelCtrl.StartAnyTransition)
		{
			return;
		}
        if (selectIndex > this.pageData.ItemList.Count)
		{
			return;
		}

        mailManagerPanelCtrl.OpenSelf(MailManagerPanelCtrl.CreateArgs(this.pageData.ItemList[selectIndex].CityName, 0));
	}


    private void OnSearchRankBtnPressed(IUIObject uiObj)
    {
        string searchName = (searchInputText).Data as string;
        searchName = string.IsNullOrEmpty(searchName) ? string.Empty : searchName;
        // A new search always asks for page 0.
        this.rankManagerPanelCtrl.SendLoadFightingCapacitySearch(0, searchName);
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
		// 1311 is the only reply Id handled. For any other Id, the method only makes sure the
		// panel is shown.
		case 1311:
			this.pageData = args.Data as PageList<FightingCapacityRankItemData>;
			// ClearList destroys the previous rows' GameObjects before allRankCtrls drops its
			// references to them.
			ClearList();
			this.allRankCtrls.Clear();
            this.selectIndex = 0;
			if (this.pageData.ItemList.Count > 0)
			{
				for (int i = 0; i < this.pageData.ItemList.Count; i++)
				{
					FightingCapacityRankItemCtrl rankCtrl = CreateRankItem(this.pageData.ItemList[i], i);
					// Row i is placed under insertPoint[i], so a page cannot hold more items than
					// there are insert points. Scale and position are reset so the row sits
					// exactly on its anchor.
					rankCtrl.transform.parent = this.insertPoint[i];
					rankCtrl.transform.localScale = Vector3.one;
					rankCtrl.transform.localPosition = Vector3.zero;
					this.allRankCtrls.Add(rankCtrl);
				}
				
				UpdatePage(this.pageData.PageNo, this.pageData.PageCount);
                // The row at selectIndex 0 is selected after the build. This also writes its
                // labels in the black style.
                this.allRankCtrls[selectIndex].SetSelect(true, false);
			}
			else
			{
				UpdatePage(this.pageData.PageNo, this.pageData.PageCount);
			}

            string mineRankStr = this.pageData.Attr["mine"] as string;
			this.mineRank.SetRightText("[#000000]" + mineRankStr);
			break;
		}

		if (!rankManagerPanelCtrl.IsShowing)
		{
			rankManagerPanelCtrl.ShowPanel();
		}
	}
	
	/// <summary>
	/// The first matching branch wins. Example with maxNum 5: page 0 disables both arrows, and page
	/// 1 enables only the right one. Page 5 gives 5+1-5 = 1 &gt; 0, so only the left one is
	/// enabled. Pages 3 and 4 enable both. Fewer than 2 pages always disables both.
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

    /// <summary>
    /// Every row's toggle calls this handler, and the toggle's Data is the row controller. That
    /// controller is compared by reference with each row. The match is selected and recorded in
    /// selectIndex, and every other row is unselected.
    /// </summary>
    public void OnItemSelectChanged(IUIObject uiObj)
    {
        FightingCapacityRankItemCtrl rankCtrl = (uiObj as IEZDragDrop).Data as FightingCapacityRankItemCtrl;
        for (int i = 0; i < this.allRankCtrls.Count; i++)
        {
            if (rankCtrl == this.allRankCtrls[i])
            {
                rankCtrl.SetSelect(true, true);
                selectIndex = i;
            }
            else
            {
                this.allRankCtrls[i].SetSelect(false, true);
            }
        }
    }
	
	private void ClearList()
	{
		for (int i = 0; i < this.insertPoint.Length; i++)
		{
            Util.Clear(this.insertPoint[i], true);
		}
	}
	
	private FightingCapacityRankItemCtrl CreateRankItem(FightingCapacityRankItemData data, int index)
	{
		// Each row gets args holding the item, its index as Id and OnItemSelectChanged as
		// SendDelegate. FlushContent hands these to the row's UpdateContent.
		GameObject go = Instantiate(rankItemPrefab) as GameObject;
		FightingCapacityRankItemCtrl itemCtrl = go.GetComponent<FightingCapacityRankItemCtrl>();
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = data;
        args.Id = index;
        args.SendDelegate = new EZValueChangedDelegate(OnItemSelectChanged);
		itemCtrl.FlushContent(this, args);
		return itemCtrl;
	}

	private void OnSearchInputFocus(UITextField field)
	{
		field.Text = string.Empty;
	}

    public void OnSearchInputCommit(IKeyFocusable control)
    {
        // Newlines are removed and the text is cut to its first 10 characters, so "abc\ndef"
        // becomes "abcdef". The result also goes into Data, which the search and arrow handlers
        // send.
        System.Text.StringBuilder searchResult = new System.Text.StringBuilder(control.Content);
        searchResult = searchResult.Replace("\n", string.Empty);
        this.searchInputText.Text = searchResult.ToString(0, searchResult.Length > 10 ? 10 : searchResult.Length);
        this.searchInputText.Data = this.searchInputText.Text;
    }
	
}
