/*
 * Runs a two-tab panel that lists, page by page, the league's opposed entries and its conquer
 * entries. Opening the panel or selecting a tab sends the request for that tab. OnResponse,
 * registered in Awake and removed in OnDestroy, routes each reply to LoadOpposeList or
 * LoadConquerList. These build a PageList and pass it through ReloadContent to the current tab's
 * FlushContent. Each loader drops a reply whose tab is no longer current, so a late reply never
 * fills the wrong tab. Showing the panel narrows the main camera's culling mask, and dismissing it
 * restores the default mask.
 */
using UnityEngine;

public class LeagueOpposeManagerCtrl : AbstractManagerPanelCtrl {
	/// <summary>
	/// These are also indexes into allTabCtrls.
	/// </summary>
	public const int TAB_OPPOSE = 0;
	public const int TAB_CONQUER = 1;

	public SpriteText noContentText;

	public UIButton closeBtn;

	// 次袭
	// Load my league opposed list.
	public const int CMD_LOAD_OPPOSE_LIST = 1718;
	// 征服
	public const int CMD_LOAD_CONQUER_LIST = 1730;

	private SelveLix.NetClient client;

	private LeagueMapManager leagueMapManager;

	/// <summary>
	/// Unlike the opposed list, the request carries no league id. The callers shown here ask for
	/// page 0 with an empty skey.
	/// </summary>
	public void SendLoadConquerList(int page, string skey) {
		SelveLix.Data.UJObject content = SelveLix.Data.UJObject.NewInstance();
		content.PutInt("page", page);
		content.PutUtfString("skey", skey);
		client.SendRequest(CMD_LOAD_CONQUER_LIST, content);
	}
	
	public void SendLoadOpposeList(long lid, int page, string skey) {
		SelveLix.Data.UJObject content = SelveLix.Data.UJObject.NewInstance();
		content.PutLong("leagueid", lid);
		content.PutInt("page", page);
		content.PutUtfString("skey", skey);
		client.SendRequest(CMD_LOAD_OPPOSE_LIST, content);
	}
	
	// recv land battle opposed list
	private void LoadOpposeList(int cmd, SelveLix.Data.UJObject param) {
		// For example, if the user switches to the conquer tab before the opposed reply arrives,
		// that reply is discarded.
		if (GetCurrentTabIndex() != TAB_OPPOSE) {
			return;
		}
		int state = param.GetInt("state");
		if (state == -1) {
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		// State -2 shows the message, and confirming it leaves the league scene through
		// LeagueMapManager.DoQuitLeague.
		if (state == -2) {
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), delegate(object sender, ChangeUIEventArgs errorArgs) {
				leagueMapManager.DoQuitLeague();
			}, this, ChangeUIEventArgs.Empty);
			return;
		}
		
		System.Collections.Generic.List<LeagueOpposeListItemData> items = new System.Collections.Generic.List<LeagueOpposeListItemData>();
		
		int psize = param.GetInt("psize");
		int page = param.GetInt("page");
		int sum = param.GetInt("sum");
		string desc = param.GetUtfString("desc");
		SelveLix.Data.UJArray dataArray = param.GetUJArray("data");
		// If "data" is missing, noContentText keeps its previous text and an empty page is still
		// passed on.
		if (dataArray != null) {
			noContentText.Text = string.Empty;
			for (int i=0; i<dataArray.Size(); i++) {
				LeagueOpposeListItemData data = new LeagueOpposeListItemData();
				data.LoadFromUJObject(dataArray.GetUJObject(i));
				items.Add(data);
			}
			
			// An empty array shows the localized no-content message in place of the cleared text.
			if (dataArray.Size() == 0) {
				noContentText.Text = I18NManager.Instance.GetProp("lea.oppose.panel.null.info.0");
			}
		}
		
		// page, psize and sum are taken from the reply as they are. The description goes in Attr
		// under "desc" for the tab to read.
		PageList<LeagueOpposeListItemData> opposeListPage = new PageList<LeagueOpposeListItemData>(page, psize, sum, items);
		opposeListPage.Attr ["desc"] = desc;

		ChangeUIEventArgs ccArgs = new ChangeUIEventArgs(cmd, opposeListPage);
 		
		ReloadContent (this, ccArgs);
	}
	
	private void LoadConquerList(int cmd, SelveLix.Data.UJObject param) {
		if (GetCurrentTabIndex() != TAB_CONQUER) {
			return;
		}
		int state = param.GetInt("state");
		if (state == -1) {
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		if (state == -2) {
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), delegate(object sender, ChangeUIEventArgs errorArgs) {
				leagueMapManager.DoQuitLeague();
			}, this, ChangeUIEventArgs.Empty);
			return;
		}
		
		System.Collections.Generic.List<LeagueConquerListItemData> items = new System.Collections.Generic.List<LeagueConquerListItemData>();
		
		int psize = param.GetInt("psize");
		int page = param.GetInt("page");
		int sum = param.GetInt("sum");
		string totalConPoint = param.GetUtfString("totalconpoint");
		string desc = param.GetUtfString("desc");
		SelveLix.Data.UJArray dataArray = param.GetUJArray("data");
		if (dataArray != null) {
			noContentText.Text = string.Empty;
			for (int i=0; i<dataArray.Size(); i++) {
				LeagueConquerListItemData data = new LeagueConquerListItemData();
				data.LoadFromUJObject(dataArray.GetUJObject(i));
				items.Add(data);
			}

			if (dataArray.Size() == 0) {
				noContentText.Text = I18NManager.Instance.GetProp("lea.oppose.panel.null.info.1");
			}
		}
		
		PageList<LeagueConquerListItemData> conquerListPage = new PageList<LeagueConquerListItemData>(page, psize, sum, items);
		conquerListPage.Attr ["desc"] = desc;
		// Conquer pages also carry the total as the string received, under "total".
		conquerListPage.Attr ["total"] = totalConPoint;
		
		ChangeUIEventArgs ccArgs = new ChangeUIEventArgs(cmd, conquerListPage);
		

		
		ReloadContent (this, ccArgs);
	}

	public override int GetTabIndexByUITab(UIPanelTab tab) {
		// Tabs are matched by GameObject name. Any other name gives -1, and OnTabChanged then
		// sends nothing.
		switch (tab.name) {
		case "tab oppose": return TAB_OPPOSE;			
		case "tab conquer": return TAB_CONQUER;
		default: return -1;
		}
	}

	/// <summary>
	/// Selects the requested tab (tab 0 for any other index) before the switch, so the loaded data
	/// matches the selected tab.
	/// </summary>
	public void OpenSelf(int tabIndex) {
		Start ();
		TabChangeValue (tabIndex == TAB_CONQUER ? TAB_CONQUER : TAB_OPPOSE, true);

		// An index other than 0 or 1 selects the oppose tab but sends no request.
		switch (tabIndex) {
		case TAB_OPPOSE:
			SendLoadOpposeList(UserManager.Instance.playerInfo.LeagueId, 0, string.Empty);
			break;
		case TAB_CONQUER:
			SendLoadConquerList(0, string.Empty);
			break;
		}
	}
		
	private static System.Collections.Generic.Dictionary<string, int> hi;


	public override void OnPanelCompleteDismiss1() {
		base.OnPanelCompleteDismiss1();

	}
	
	/// <summary>
	/// The current tab is told it closed only after the base panel starts hiding.
	/// </summary>
	public override void HidePanel(){
		base.HidePanel();
		allTabCtrls [GetCurrentTabIndex ()].OnTabPanelClosed();
	}

	public override void ShowPanel(){
		base.ShowPanel();
	}
	
	/// <summary>
	/// If the current index is neither tab, the content is not flushed.
	/// </summary>
	public override void ReloadContent (object sender, ChangeUIEventArgs args)
	{

		switch (GetCurrentTabIndex()) {
		case TAB_OPPOSE:
			allTabCtrls[TAB_OPPOSE].FlushContent(this, args);
			break;
		case TAB_CONQUER:
			allTabCtrls[TAB_CONQUER].FlushContent(this, args);
			break;
		}
	}

	public override void OnTabChanged(IUIObject uiObj) {
		base.OnTabChanged(uiObj);
		// A tab that has just been deselected also raises this event. Returning here means only
		// the newly selected tab sends a request.
		if (!(uiObj as UIPanelTab).Value) {
//			return tab is closed by panel opening
			return;
		}
		switch(GetTabIndexByUITab(uiObj as UIPanelTab)) {
		case TAB_OPPOSE:
			SendLoadOpposeList(UserManager.Instance.playerInfo.LeagueId, 0, string.Empty);
			break;
		case TAB_CONQUER:
			SendLoadConquerList(0, string.Empty);
			break;
		default:
			break;
		}
	}

	private void OnPressClose(IUIObject obj){
		HidePanel();
	}

	public override void Init() {
		base.Init();
		leagueMapManager = FindObjectOfType(typeof(LeagueMapManager)) as LeagueMapManager;
		closeBtn.SetValueChangedDelegate(OnPressClose);
		// Tab labels come from the keys "lea.oppose.tab.0" and "lea.oppose.tab.1", one per entry
		// in allTabCtrls.
		for (int i=0; i<allTabCtrls.Length; i++) {
			allTabCtrls [i].SetHoldTabName(I18NManager.Instance.GetProp("lea.oppose.tab." + i));
		}

		// The initial selection is made before the tab delegates are attached, so it sends no list
		// request. OpenSelf sends it instead.
		allTabCtrls [TAB_OPPOSE].HoldTab.Value = true;
		allTabCtrls [TAB_CONQUER].DismissPanel ();


		SetAllTabValueChangedDelegate ();

	}
	
	protected override void Awake() {
		base.Awake ();
		AddResponseListener ();
	}

	private void AddResponseListener(){
		// The null check registers the listener at most once while client is set.
		if (client == null) {
			client = SelveLixManager.Instance.Client;
			client.AddResponseListener(OnResponse);
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		// A destroyed panel no longer handles replies from the shared client.
		if (client != null) {
			client.RemoveResponseListener(OnResponse);
			client = null;
		}
	}

	public override void OnPanelStartBring1() {
		base.OnPanelStartBring1();
	}
	
	protected override UIPanelBase GetBasePanel() {
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	
	public override void OnPanelCompleteBring1() {
		base.OnPanelCompleteBring1();

		// While the panel is up, the main camera renders only the layers in this panel's mask.
		Util.FindMainCameraAndModifyCullingMask(LayerUtil.CellMaskOfLeagueOpposePanel);
	}

	public override void OnPanelStartDismiss1() {
		base.OnPanelStartDismiss1();

		Util.FindMainCameraAndModifyCullingMask(LayerUtil.GetDefaultCullingMask);
	}

	private void OnResponse(int cmd, SelveLix.Data.UJObject param){
		// A null payload shows an error tip with the command number. Other commands are ignored.
		if (param == null) {
			TipBoxCtrl.Instance.Show("Response Error. LeagueOpposeClass .cmd:" + cmd);
			return;
		}
		
		switch (cmd) {
		case CMD_LOAD_OPPOSE_LIST: {
				LoadOpposeList(cmd, param);
				break;
			}
		case CMD_LOAD_CONQUER_LIST: {
				LoadConquerList(cmd, param);
				break;
			}
		}
	}
}
