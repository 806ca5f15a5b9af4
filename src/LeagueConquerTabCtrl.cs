/*
 * Lists the leagues' conquer ranking page by page. Page requests go to
 * LeagueOpposeManagerCtrl.SendLoadConquerList with a page number and a name filter, and the reply
 * arrives in UpdateContent. UpdateContent rebuilds the rows under the insertPoint slots, selects
 * the first row, and updates the page label and arrows. Choosing a row and pressing enter stores
 * that league's id in UserManager.leagueId and loads the conquer scene. Committed search text is
 * cut to seven characters and kept in the field's Data as the filter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class LeagueConquerTabCtrl : AbstractTabPanelCtrl
{
	public SpriteText mailPanelTitle;
	
	public SpriteText sheetTitleNameText;
	
	public SpriteText sheetTitleIDText;
	
	public SpriteText sheetTitleConquerValText;
	
	public SpriteText sheetTitleFameText;
	
	public SpriteText page;

	public SpriteText myConqValText;
	
	public Transform[] insertPoint;
	
	public UIButton leftArrowBtn;
	
	public UIButton rightArrowBtn;
	
	public UIButton enterBtn;	
	
	public UIButton searchRankBtn;
	
	public UITextField searchInputText;
	
	public GameObject leagueConquerCompPrefab;

	private LeagueOpposeManagerCtrl leagueOpposeManagerCtrl;
	
	/// <summary>
	/// Row controllers in display order; index i matches insertPoint[i] and selectIndex.
	/// </summary>
	private List<LeaugeConquerCompCtrl> allRankCtrls = new List<LeaugeConquerCompCtrl>();
	
	private string searchName;
	
	private int selectIndex;
	
	private int currentPage;
	
	private PageList<LeagueConquerListItemData> pageData;

	protected override void Awake()
	{
		base.Awake();
		leagueOpposeManagerCtrl = managerPanelCtrl as LeagueOpposeManagerCtrl;
	}

	public override void Init()
	{
		base.Init();
		sheetTitleNameText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("lea.conquer.sheetTitle.leaname");
		sheetTitleIDText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("lea.conquer.sheetTitle.id");
		sheetTitleConquerValText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("lea.conquer.sheetTitle.conquerval");
		sheetTitleFameText.Text = "[#ffffff]" + I18NManager.Instance.GetProp("lea.conquer.sheetTitle.fame");
		enterBtn.Text = I18NManager.Instance.GetProp("lea.conquer.btn.enter");
		enterBtn.SetValueChangedDelegate(OnEnterBtnPressed);
		searchInputText.SetCommitDelegate(OnSearchInputCommit);
		searchInputText.SetFocusDelegate(OnSearchInputFocus);
		searchRankBtn.SetValueChangedDelegate(OnSearchRankBtnPressed);
		searchInputText.Text = I18NManager.Instance.GetProp("lea.conquer.input.default.text");
		leftArrowBtn.SetValueChangedDelegate(OnLeftArrowBtnPressed);
		rightArrowBtn.SetValueChangedDelegate(OnRightArrowBtnPressed);
	}

	public override void OnTabPanelClosed()
	{
		base.OnTabPanelClosed();
		// Reset on close so reopening starts with no rows, no page and the first index selected.
		allRankCtrls.Clear();
		pageData = null;
		this.selectIndex = 0;
		this.currentPage = 0;
	}

	private void OnLeftArrowBtnPressed(IUIObject uiObj)
	{
		// The page is moved before the request; the reply's page number then overwrites it through
		// UpdatePage.
		currentPage--;
		string t = (searchInputText.Data as string);
		// The placeholder text counts as no filter, and only the committed text in Data is used,
		// not what is being typed.
		if (I18NManager.Instance.GetProp("lea.conquer.input.default.text").Equals(t))
		{
			t = string.Empty;
		}
		leagueOpposeManagerCtrl.SendLoadConquerList(currentPage, string.IsNullOrEmpty(t) ? string.Empty : t);
	}

	private void OnRightArrowBtnPressed(IUIObject uiObj)
	{
		currentPage++;
		string t = (searchInputText.Data as string);
		if (I18NManager.Instance.GetProp("lea.conquer.input.default.text").Equals(t))
		{
			t = string.Empty;
		}
		leagueOpposeManagerCtrl.SendLoadConquerList(currentPage, string.IsNullOrEmpty(t) ? string.Empty : t);
	}

	private void OnEnterBtnPressed(IUIObject uiObj)
	{
		LeaugeConquerCompCtrl selectedRank = GetSelectItem();
		if (selectedRank == null)
		{
			return;
		}
		// The chosen league id is handed to the conquer scene through this static field before the
		// scene loads.
		UserManager.leagueId = selectedRank.RankItemData.LeagueId;
		StartCoroutine(Util.LoadScene((int)(ESceneFlag.SCENE_PVP_CONQUER)));
	}

	public LeaugeConquerCompCtrl GetSelectItem()
	{
		for (int i = 0, iMax = allRankCtrls.Count; i < iMax; i++)
		{
			LeaugeConquerCompCtrl rankItemCtrl = allRankCtrls[i];
			if (rankItemCtrl.IsSelect())
			{
				return rankItemCtrl;
			}
		}
		return null;
	}

	private void OnSearchRankBtnPressed(IUIObject uiObj)
	{
		string t = (searchInputText.Data as string);
		t = string.IsNullOrEmpty(t) ? string.Empty : t;
		// A search always restarts at page 0, with a null filter sent as empty.
		leagueOpposeManagerCtrl.SendLoadConquerList(0, t);
	}

	private void UpdatePage(int curPage, int maxPage)
	{
		currentPage = curPage;
		page.Text = string.Format(I18NManager.Instance.GetProp("mail.mailbox.page.format"), curPage, maxPage);
		ControlPage(currentPage, maxPage);
	}

	protected override void LoadContent(object sender, ChangeUIEventArgs args) {
		
	}

	protected override void UpdateContent(object sender, ChangeUIEventArgs args)
	{
		switch (args.Id)
		{
			// Only message id 1730 is handled; it carries a PageList of rows and Attr entries
			// "desc" and "total" read as strings.
			case 1730:
				pageData = args.Data as PageList<LeagueConquerListItemData>;
				ClearList();
				allRankCtrls.Clear();
				selectIndex = 0;
				mailPanelTitle.Text = "[#000000]" + (pageData.Attr["desc"] as string);
				myConqValText.Text = string.Format(I18NManager.Instance.GetProp("lea.conquer.my.conquer.text"), (pageData.Attr["total"] as string));
				currentPage = pageData.PageCount;
				if (pageData.ItemList.Count > 0)
				{
					for (int i = 0; i < pageData.ItemList.Count; i++)
					{
						// Row i goes into slot i, so a page is expected to have no more rows than
						// insertPoint has slots.
						LeaugeConquerCompCtrl rankItem = CreateRankItem(pageData.ItemList[i] as LeagueConquerListItemData, i);
						rankItem.transform.parent = insertPoint[i];
						rankItem.transform.localScale = Vector3.one;
						rankItem.transform.localPosition = Vector3.zero;
						allRankCtrls.Add(rankItem);
					}
					UpdatePage(this.pageData.PageNo, this.pageData.PageCount);
					// The first row is selected by default because selectIndex was just reset to
					// 0.
					allRankCtrls[this.selectIndex].SetSelect(true, false);
				}
				else
				{
					UpdatePage(this.pageData.PageNo, this.pageData.PageCount);
					// An empty page hides enter since there is nothing to pick; selecting a row
					// shows it again.
					HideTransform(enterBtn.transform, true);
				}
				break;
		}
	}

	/// <summary>
	/// Sets the arrows from the page number and page count, e.g. with 5 pages, page 1 enables only
	/// right, pages 2 to 4 enable both, 5 enables only left, and page 0 or fewer than 2 pages
	/// disables both.
	/// </summary>
	public void ControlPage(int currentPage, int maxNum)
	{
		if (maxNum < 2)
		{
            leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
		}
		else if (currentPage == 0)
		{
            leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = false;
		}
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
		{
            leftArrowBtn.controlIsEnabled = rightArrowBtn.controlIsEnabled = true;
		}
	}

	public void OnItemSelectChanged(IUIObject uiObj)
	{
		// The clicked row's Data is expected to be its own controller, compared by reference
		// against the list.
		LeaugeConquerCompCtrl itemCtrl = ((IEZDragDrop)uiObj).Data as LeaugeConquerCompCtrl;
		HideTransform(enterBtn.transform, false);
		for (int i = 0; i < allRankCtrls.Count; i++)
		{
			if (itemCtrl == allRankCtrls[i])
			{
				// Only the clicked row is marked selected and the others are cleared, so
				// GetSelectItem finds at most this one.
				itemCtrl.SetSelect(true, true);
				this.selectIndex = i;
			}
			else
			{
				allRankCtrls[i].SetSelect(false, true);
			}
		}
	}

	private void ClearList()
	{
		for (int i = 0; i < insertPoint.Length; i++)
		{
			// Old rows are removed from every slot before the new page's rows are added.
			Util.Clear(insertPoint[i].transform, true);
		}
	}

	private LeaugeConquerCompCtrl CreateRankItem(LeagueConquerListItemData data, int index)
	{
		GameObject rankItemIns = UnityEngine.Object.Instantiate(leagueConquerCompPrefab) as GameObject;
		LeaugeConquerCompCtrl rankItem = rankItemIns.GetComponent<LeaugeConquerCompCtrl>();
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = data;
		args.Id = index;
		// Each row reports clicks to OnItemSelectChanged and gets its position as Id.
		args.SendDelegate = OnItemSelectChanged;
		rankItem.FlushContent(this, args);
		return rankItem;
	}

	private void OnSearchInputFocus(UITextField field)
	{
		// Focusing clears the field, removing the placeholder; Data keeps the last committed
		// filter until a new commit.
		field.Text = string.Empty;
	}

	public void OnSearchInputCommit(IKeyFocusable control)
	{
		StringBuilder sb = new StringBuilder(control.Content);
		// Newlines are dropped and the text is cut to seven characters, e.g. "ABCDEFGHIJ" becomes
		// "ABCDEFG", and that copy in Data is what paging and search send.
		sb = sb.Replace("\n", string.Empty);
		searchInputText.Text = sb.ToString(0, sb.Length > 7 ? 7 : sb.Length);
		searchInputText.Data = searchInputText.Text;
	}
}
