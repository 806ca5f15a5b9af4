/*
 * Shows the league event log one page at a time. UpdateContent with id 1719 replaces the scroll
 * list with the received page, shows the page counter and sets the arrow buttons through
 * ControlPage. The arrows request the previous or next page for the current league, and that reply
 * arrives again as 1719. ReleaseTabResource drops the stored page.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeagueManageEventPanelCtrl : AbstractTabPanelCtrl
{
	public SpriteText mainPanelTitle;
	
	public CustomUIScrollList scrollList;
	public GameObject itemPrefab;

	public SpriteText desc1;
	
	private PageList<LeagueManageEventListItemData> listData;

	private LeagueMapManager leagueMapManager;
	private LeagueManagePanelCtrl leagueManagePanelCtrl;

	public UIButton pageLeftArrowBtn;
	public UIButton pageRightArrowBtn;
	public SpriteText scrollPageShow;

	#region implemented abstract members of AbstractPanelCtrl
	protected override void Awake ()
	{
		base.Awake();
		leagueMapManager = FindObjectOfType(typeof(LeagueMapManager)) as LeagueMapManager;
		leagueManagePanelCtrl = managerPanelCtrl as LeagueManagePanelCtrl;
	}

	public override void Init ()
	{
		base.Init();
		desc1.Text = I18NManager.Instance.GetProp("lea.manage.event.desc");

		pageLeftArrowBtn.SetValueChangedDelegate(OnLeftArrowButtonPressed);
		pageRightArrowBtn.SetValueChangedDelegate(OnRightArrowButtonPressed);

		mainPanelTitle.Text = I18NManager.Instance.GetProp("lea.manage.panel.4");
	}

	//前翻页
	private void OnLeftArrowButtonPressed(IUIObject uiobj) {
		// Page numbers come from the last received page, so both arrows depend on a 1719 update
		// having run. The new page appears only when the reply arrives.
		int pageNo = listData.PageNo - 1;
		leagueManagePanelCtrl.SendLoadEventList(pageNo, leagueMapManager.CurrentLeague.Id, -1);
	}

	//后翻页
	private void OnRightArrowButtonPressed(IUIObject uiobj) {
		int pageNo = listData.PageNo + 1;
		leagueManagePanelCtrl.SendLoadEventList(pageNo, leagueMapManager.CurrentLeague.Id, -1);
	}

	private int CalculateItemIndex(int pageNo, int index, int perPageSize)
	{
		// Converts a 1-based page and an in-page index to an overall position: page 3, index 4 and
		// size 10 give 24.
		return perPageSize * (pageNo - 1) + index;
	}

	public void ControlPage(int currentPage, int maxNum)
	{
		// Worked cases with maxNum 5: page 1 enables only the right arrow, page 5 gives 5 + 1 - 5
		// = 1 > 0 and enables only the left, and page 3 enables both. With 0 or 1 pages both
		// arrows are disabled, whatever currentPage is.
		if (maxNum <= 1) {
			pageLeftArrowBtn.controlIsEnabled = pageRightArrowBtn.controlIsEnabled = false;
		} else if (currentPage == 1) {
			pageLeftArrowBtn.controlIsEnabled = false;
			pageRightArrowBtn.controlIsEnabled = true;
		} else if (currentPage + 1 - maxNum > 0) {
			pageRightArrowBtn.controlIsEnabled = false;
			pageLeftArrowBtn.controlIsEnabled = true;
		} else {
			pageRightArrowBtn.controlIsEnabled = pageLeftArrowBtn.controlIsEnabled = true;
		}
	}
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{
		switch (args.Id) {
			case 1719:
				break;
		}
	}
	
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		switch (args.Id) {
			case 1719:
				// The list is cleared first so rows from the previous page never remain beside the
				// new ones.
				scrollList.ClearList(true);

				listData = args.Data as PageList<LeagueManageEventListItemData>;

				scrollPageShow.Text = string.Format(I18NManager.Instance.GetProp("lea.manage.event.page.format"), listData.PageNo, listData.PageCount);
				ControlPage(listData.PageNo, listData.PageCount);
				List<LeagueManageEventListItemData> datas = listData.ItemList;
				for (int i = 0; i < datas.Count; i++) {
					GameObject item = CreateListItem(datas[i]);
					scrollList.AddItem(item);
				}

				break;
		}
	}

	private GameObject CreateListItem(LeagueManageEventListItemData data)
	{
		// Each row is a fresh prefab instance, initialised with its event data before it is added.
		GameObject obj = Instantiate(itemPrefab) as GameObject;
		LeagueManageEventListItemCtrl ctrl = obj.GetComponent<LeagueManageEventListItemCtrl>();
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = (object)data;
		ctrl.InitItem(this, args);
		return obj;
	}
	#endregion
	
	#region implemented abstract members of AbstractTabPanelCtrl
	protected override void OnTabPanelChange ()
	{
		base.OnTabPanelChange ();
	}
	
	public override void OnTabPanelClosed ()
	{
		base.OnTabPanelClosed ();
	}
	
	protected override void OnPanelCompleteBring1 ()
	{
		base.OnPanelCompleteBring1 ();
	}
	
	protected override void OnPanelStartDismiss1 ()
	{
		base.OnPanelStartDismiss1 ();
	}
	
	protected override void OnPanelStartBring1 ()
	{
		base.OnPanelStartBring1 ();
	}
	
	protected override void ReleaseTabResource ()
	{
		base.ReleaseTabResource ();
		listData = null;
	}
	#endregion
}
