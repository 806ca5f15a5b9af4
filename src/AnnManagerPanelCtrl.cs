/*
 * Shows the player's notice list and the text of one notice, using two server commands. ShowPanel
 * asks for list page 0. OnResponse sends each reply to a parser that builds AnnNotice objects from
 * it. A list reply refills scrollList, selects the first row and asks for that row's content. A
 * content reply refills detailScrollList, stores the server's unread count in unRead, and updates
 * the matching row, the header and the city tip. The inited flag plays the bring-in transition
 * only on the first list load after opening, and Start must run before ShowPanel because it sets
 * client.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;
using System.Collections.Generic;

public class AnnManagerPanelCtrl : MonoBehaviour {
	public const int CMD_GET_NOTICE_LIST 	 = 3000; 
	public const int CMD_GET_NOTICE_CONTENT = 3001;
	public UIButton closeBtn;
	public UIPanelBase contentPanel;
	public SpriteText unreadTitle;
	public GameObject itemPrefab;
	public UIScrollList scrollList;
	public SpriteText noItemCon;
	public SpriteText mailPanelTitle;
	
	public GameObject detailObjectPrefab;
	private GameObject detailObject;
	public CustomUIScrollList detailScrollList;
	
	private NetClient client;
	private PageList<AnnNotice> annItemList;
	private bool inited=false;
	private CityManager cityManager;

	void Awake(){
		cityManager = FindObjectOfType(typeof(CityManager)) as CityManager;
	}

	void Start () {
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
	
		closeBtn.SetValueChangedDelegate(OnPressClose);
		mailPanelTitle.Text= I18NManager.Instance.GetProp("ann.panel.notice");
	}	

	public void ShowPanel () {
		Debug.Log("show panel ann");
		GetNoticeList(0);
	}

	/// <summary>
	/// Closing resets inited so the next list load plays the bring-in transition again. The mask
	/// shows every camera layer except 8 and 15.
	/// </summary>
	void OnPressClose(IUIObject obj) {
		inited=false;
		contentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
		Util.FindMainCameraAndModifyCullingMask(~((1 << 8) | (1 << 15)));
		detailScrollList.ClearList(true);
	}

	void OnTransitionComplete(UIPanelBase panel,EZTransition transition) {
		switch(transition.name) {
			case "Bring In Forward":
				// After the panel has come forward, mask 0 stops the main camera from drawing any
				// layer.
				Util.FindMainCameraAndModifyCullingMask(0);
				break;
			case "Dismiss Back":
				break;
			// Transitions with any other name are ignored.
			default:
				return;
		}
	}
	
	void OnPressItem(IUIObject obj) {
		UIRadioBtn radio =obj as UIRadioBtn;
		// The delegate fires when a radio button is deselected too, so only the button that
		// becomes selected loads content.
		if(!radio.Value) {
			return;
		}
		// The row is marked read locally before the content reply arrives.
		radio.gameObject.transform.parent.GetComponent<AnnItemCtrl>().isReadButton.SetToggleState("read");
		// Data holds the cnid that OnLoadNoticeList stored as a long.
		long cnid= (long)radio.Data;
		GetNoticeContent(cnid);
	}

	#region Response
	void OnResponse (int cmd, UJObject param)
	{
		// A null reply shows the command number in a tip and is not parsed.
		if (param == null) {
			TipBoxCtrl.Instance.Show("Response Error.Class AnnManagerPannelCtrl .cmd:"+cmd);
			return;
		}
		if(cmd == CMD_GET_NOTICE_LIST){
			GetNoticeList_Itnl(param);
		}else if(cmd == CMD_GET_NOTICE_CONTENT){
			GetNoticeContent_Itnl(param);
		}
	}
	#endregion

	#region SendRequest
	void GetNoticeList(int pageNo){
		UJObject data = UJObject.NewInstance();
		data.PutInt("page",pageNo);
		Debug.Log("get notice list send request");
		client.SendRequest(CMD_GET_NOTICE_LIST,data);
	}
	
	void GetNoticeContent(long cnid){
		UJObject data = UJObject.NewInstance();
		data.PutLong("cnid",cnid);
		client.SendRequest(CMD_GET_NOTICE_CONTENT,data);
	}
	#endregion
	#region onResponse
	void OnLoadNoticeList(){
		//tell city maincity's unreadnum to update
		UnreadNumTipCtrl[] unreadnumArr = FindObjectsOfType(typeof(UnreadNumTipCtrl)) as UnreadNumTipCtrl[];
		// Only the first tip whose funType is 5 is updated. Attr stores the count as an object, so
		// it is converted to int.
		foreach(UnreadNumTipCtrl item in unreadnumArr){
			if(item.funType==5){
				item.OnUnreadNumChanged(5,System.Convert.ToInt32(annItemList.Attr["unread"]));
				break;
			}
		}
		
		unreadTitle.Text = string.Format(I18NManager.Instance.GetProp("ann.list.unread"),annItemList.Attr["unread"]);
		
		// Both lists are cleared so no rows or detail from an earlier load stay on screen.
		scrollList.ClearList(true);
		detailScrollList.ClearList(true);
		
		// An empty page shows the no-item text and requests no content.
		if(annItemList.ItemList.Count==0) {
			noItemCon.gameObject.SetActiveRecursively(true);
		}
		else {
			noItemCon.gameObject.SetActiveRecursively(false);
			foreach(AnnNotice item in annItemList.ItemList) {
				GameObject go = Instantiate(itemPrefab)as GameObject;
				AnnItemCtrl ctrl = go.GetComponent<AnnItemCtrl>();
				ctrl.Init(item);
				ctrl.bgBtn.Data=item.cnid;
				ctrl.bgBtn.SetValueChangedDelegate(OnPressItem);
				scrollList.AddItem(go);
			}
			// After the rows are built, the first row is opened automatically: its content is
			// requested, it is marked read and its radio button is selected.
			AnnItemCtrl annItemCtrl = scrollList.GetItem(0).gameObject.GetComponent<AnnItemCtrl>();
			GetNoticeContent((long)annItemCtrl.bgBtn.Data);
			
			annItemCtrl.isReadButton.SetToggleState("read");
			annItemCtrl.bgBtn.Value=true;
		}
		
		// The transition and its one-shot completion delegate are set up only once per opening.
		if(!inited) {
			inited=true;
			contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			contentPanel.AddTempTransitionDelegate(OnTransitionComplete);
		}
	}

	void OnGetNoticeContent(AnnNotice annNotice){
		//tell city maincity's unreadnum to update
		UnreadNumTipCtrl[] unreadnumArr = FindObjectsOfType(typeof(UnreadNumTipCtrl)) as UnreadNumTipCtrl[];
		// unRead was just set from this content reply, so if the server reports 3 unread, the
		// badge shows 2.
		foreach(UnreadNumTipCtrl item in unreadnumArr){
			if(item.funType==5){
				item.OnUnreadNumChanged(5,unRead-1);
				break;
			}
		}
		
		OnUpdateItem(annNotice);
	}



	void GetNoticeList_Itnl(UJObject param){
		int state = param.GetInt ("state");
		Debug.Log ("3000 :"+state);
		// Any state other than 1 shows the server's msg and leaves the current list unchanged.
		if(state != 1){
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		int pageNo = param.GetInt("page");
		Debug.Log("pageNo:"+pageNo);
		int sum = param.GetInt("sum");
		int dataSize = 0;
		List<AnnNotice> listNotice = new List<AnnNotice>();
		UJArray dataArray = param.GetUJArray("data");
		// A missing or empty data array gives an empty page, with dataSize 0.
		if ((dataArray != null) && (dataArray.Size() > 0)) {
			dataSize = dataArray.Size();
			for (int i =0 ;i<dataSize;i++){
				UJObject item = dataArray.GetUJObject(i);
				AnnNotice tmp = new AnnNotice();
				tmp.LoadFromUjObjectList(item);
				listNotice.Add(tmp);
			}
		}
		annItemList = new PageList<AnnNotice>(pageNo, dataSize,sum,listNotice);
		// The list's unread figure is whatever the most recent content reply left in unRead, which
		// is 0 before any content reply.
		annItemList.Attr["unread"] = unRead;
		OnLoadNoticeList();
	}

	/// <summary>
	/// Shared by both reply handlers: content replies write it, and list replies and the tip update
	/// read it.
	/// </summary>
	int unRead;
	void GetNoticeContent_Itnl(UJObject param)
	{
		if(param==null){
			TipBoxCtrl.Instance.Show("Class AnnManagerPanelCtrl function GetNoticeContent_Itnl UJObject is null.");
			return;
		}
		// The old detail is cleared before the state is checked, so a failed reply leaves the
		// detail area empty.
		detailScrollList.ClearList(true);
		int state = param.GetInt ("state");
		if(state != 1){
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		// A new detail object is created for each successful reply.
		detailObject=Instantiate(detailObjectPrefab) as GameObject;
		detailScrollList.AddItem(detailObject);
		
		AnnNotice annNotice = new AnnNotice();
		annNotice.LoadFromUJObject(param);
		unRead=annNotice.unrea;
		detailObject.GetComponent<AnnContentCtrl>().InitNotice(annNotice);
		//reset Scroll View
		detailScrollList.RepositionItems();
		OnGetNoticeContent(annNotice);
	}

	void OnUpdateItem(AnnNotice annNotice){
		// Replaces the first list entry whose cnid matches with the notice from the content reply.
		for(int i=0;i<annItemList.ItemList.Count;i++){
			AnnNotice an=annItemList.ItemList[i];
			if(an.cnid==annNotice.cnid){
				annItemList.ItemList[i]=annNotice;
				break;
			}
		}
		// The header counts as the city badge does: the server's count less the one opened.
		annItemList.Attr["unread"]=annNotice.unrea-1;
		
		// Finds the row whose button Data equals the cnid and redraws it from the notice.
		for(int i = 0;i<scrollList.Count;i++){
			AnnItemCtrl item = scrollList.GetItem(i).gameObject.GetComponent<AnnItemCtrl>();
			if((long)item.bgBtn.Data==annNotice.cnid){
				item.isReadButton.SetToggleState("read");
				item.Init(annNotice);
				break;
			}
		}
		
		// Rows are repositioned because Init may change a row's content.
		scrollList.PositionItems();
		unreadTitle.Text =string.Format(I18NManager.Instance.GetProp("ann.list.unread"),annItemList.Attr["unread"]);
	}

	#endregion
}
