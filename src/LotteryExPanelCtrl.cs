/*
 * Drives a card-style lottery panel: it talks to the server through a shared net client, lays
 * reward items out in a grid, and animates them covering, gathering, opening and swapping. Opening
 * the panel sends a status request, and every server reply comes back through OnResponse, which
 * routes it by command id to a Load method. Start, refresh and item clicks each send an empty
 * request and show the wait panel, and their replies hide it again. A pending item click is held
 * in userClickedItem so only one reward request is in flight, and the grid children under
 * itemsGroup are reused across status reloads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LotteryExPanelCtrl : AbstractBasePanelCtrl {

	/// <summary>
	/// Command ids used both for outgoing requests and for matching replies in OnResponse.
	/// </summary>
	public const int CMD_LOTTERYEX_STATUS = 3400;
	public const int CMD_LOTTERYEX_START = 3401;
	public const int CMD_LOTTERYEX_GET_REWARD = 3402;
	public const int CMD_LOTTERYEX_REFRESH_REWARD = 3403;
	
	/// <summary>
	/// Values of the reply's lotterystate field: 0 shows the item list with its buttons, and 1
	/// hides both buttons.
	/// </summary>
	private const int STATUS_STATE_LIST = 0;
	private const int STATUS_STATE_LOTTERY = 1;
	
	/// <summary>
	/// Set once in AddResponseListener during Awake; every Send method depends on it being set by
	/// then.
	/// </summary>
	private SelveLix.NetClient client;
	
	//--------- component -------------
	public SpriteText title;
	//close btn
	public UIButton closeBtn;
	//mask btn
	public UIButton maskBtn;
	//start btn
	public UIButton startBtn;
	//refresh btn
	public UIButton refreshBtn;
	//cost
	public SpriteText startCostLabel;
	public SpriteText refreshCostLabel;
	
	//position
	public Transform[] itemsPosition;
	//reward item group
	public Transform itemsGroup;
	//rewardItemPrefab
	public GameObject lotteryExPrefab;
	//size
	public Vector2 lotteryExItemSize;
	//------------------------------
	
	private IUIObject userClickedItem;

	/// <summary>
	/// Searches the scene on every call instead of caching, so it returns null when no panel of
	/// this type is loaded.
	/// </summary>
	public static LotteryExPanelCtrl Instance(){
		return FindObjectOfType(typeof(LotteryExPanelCtrl)) as LotteryExPanelCtrl;
	}

	protected override void Awake() {
		base.Awake();
		//init btn
		//start
		startBtn.AddValueChangedDelegate(SendLotteryExStart);
		// Both buttons stay disabled until a status or reward reply enables them.
		startBtn.controlIsEnabled = false;
		//refresh
		refreshBtn.AddValueChangedDelegate(SendLotteryExRefreshReward);
		refreshBtn.controlIsEnabled = false;
		//--------------
		AddResponseListener();
	}
	
	private void AddResponseListener(){
		// The null check keeps the listener from being registered twice if this runs again.
		if(client == null){
			client = SelveLixManager.Instance.Client;
			client.AddResponseListener(new SelveLix.NetClient.OnResponseDelegate(OnResponse));
		}
	}

	private void OnResponse(int cmd,SelveLix.Data.UJObject param){
		// Replies with no payload are dropped, and commands other than the four below fall through
		// the switch untouched.
		if(param == null){
			return;
		}
		switch(cmd){
		case CMD_LOTTERYEX_STATUS:
			LoadLotteryExStatus(cmd,param);
			break;
		case CMD_LOTTERYEX_START:
			LoadLotteryExStart(cmd,param);
			break;
		case CMD_LOTTERYEX_REFRESH_REWARD:
			LoadLotteryExRefreshReward(cmd,param);
			break;
		case CMD_LOTTERYEX_GET_REWARD:
			LoadLotteryExGetReward(cmd,param);
			break;
		}
	}
	
	protected override UIPanelBase GetBasePanel() {
		// The panel base is expected on the first child of this object.
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	
	public void AddClosePressedDelegate(EZValueChangedDelegate del) {
		closeBtn.SetValueChangedDelegate(del);
	}
	
	//------------------------------
	// start lottery ex
	//------------------------------
	public void SendLotteryExStart(IUIObject uiObj){
		SelveLix.Data.UJObject obj = SelveLix.Data.UJObject.NewInstance();
		client.SendRequest(CMD_LOTTERYEX_START,obj);
		WaitPanelCtrl.Instance.ShowPanel();
	}
	
	private void LoadLotteryExStart(int cmd,SelveLix.Data.UJObject param){
		//hide wait
		WaitPanelCtrl.Instance.HidePanel();
		//load status
		if(param.GetInt("state") == -1){
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		//hide btn
		startBtn.transform.parent.gameObject.SetActive(false);
		// Both buttons are hidden while the cover, gather and restore animation in _hideAll runs.
		refreshBtn.transform.parent.gameObject.SetActive(false);
		//cover all items
		StartCoroutine(_hideAll());
	}
	
	//------------------------------
	// refresh reward
	//------------------------------
	public void SendLotteryExRefreshReward(IUIObject uiObj){
		// Disabled so the refresh can't be sent twice during the delay; LoadLotteryExStatus
		// enables it again, even when the reply is an error.
		refreshBtn.controlIsEnabled = false;
		//show disappear animation
		for(int i = 0; i < itemsGroup.childCount; i++){
			LotteryExItem item = itemsGroup.GetChild(i).GetComponent<LotteryExItem>();
			// Each item covers after a random 0.1 to 0.8 second delay, so the grid flips in a
			// scattered order.
			item.DelayToForceCover(UnityEngine.Random.Range(0.1f,0.8f));
		}
		StartCoroutine(_sendRefreshReward());
	}
	
	private IEnumerator _sendRefreshReward(){
		//wait second
		yield return new WaitForSeconds(1.0f);
		SelveLix.Data.UJObject obj = SelveLix.Data.UJObject.NewInstance();
		client.SendRequest(CMD_LOTTERYEX_REFRESH_REWARD,obj);
		WaitPanelCtrl.Instance.ShowPanel();
	}
	
	private void LoadLotteryExRefreshReward(int cmd,SelveLix.Data.UJObject param){
		//refresh reward
		LoadLotteryExStatus(cmd,param);
		UserManager.Instance.SendLoadCityResource();
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	public override void Init() {
		// Add Delegate
		OnPanelCompleteBring += new PanelCompleteBringDelegate(OnPanelCompleteBring1);
		OnPanelCompleteDismiss += new PanelCompleteDismissDelegate(OnPanelCompleteDismiss1);
		// The close button only hides the panel; no request is sent.
		AddClosePressedDelegate(OnClosePressed);
	}

	//------------------------------
	// lottery ex status
	//------------------------------
	private void SendLotteryExStatus(){
		SelveLix.Data.UJObject obj = SelveLix.Data.UJObject.NewInstance();
		client.SendRequest(CMD_LOTTERYEX_STATUS,obj);
		WaitPanelCtrl.Instance.ShowPanel();
	}
	
	private void LoadLotteryExStatus(int cmd,SelveLix.Data.UJObject param){
		//hide wait
		WaitPanelCtrl.Instance.HidePanel();
		refreshBtn.controlIsEnabled = true;
		//load status
		if(param.GetInt("state") == -1){
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		//load list
		SelveLix.Data.UJArray list = param.GetUJArray("items");
		// Items fill a grid four wide that starts at itemsPosition[0] and steps down and right
		// toward itemsPosition[1]; each step is the corner distance divided by the gaps between
		// rows or columns.
		int maxRow = 2;
		int maxColumn = 4;
		//start pos
		float yPos = itemsPosition[0].localPosition.y;
		// Example: corners at (0, 0) and (300, -100) give yStep 100 and xStep 100, so items 0 to 3
		// sit at x 0, 100, 200 and 300 on y 0, and items 4 to 7 repeat those x values on y -100.
		float yStep = Mathf.Abs((itemsPosition[1].localPosition.y - yPos)) / (maxRow - 1);
		float xStep = Mathf.Abs(itemsPosition[1].localPosition.x - itemsPosition[0].localPosition.x) / (maxColumn - 1);
		//x column
		int column = 0;
		// zPos grows by one per item, so item i gets z = -0.1 * (i + 1), and each item lies 0.1
		// further along negative z than the one before it.
		float zPos = 1.0f;
		
		float xPos = 0.0f;
		
		//init items
		for(int i = 0; i < list.Size(); i++){
			SelveLix.Data.UJObject itemObj = list.GetUJObject(i);
			// At the start of each row x returns to the first corner's x, which is why the
			// end-of-row branch below skips the x step.
			if(column % maxColumn == 0){
				//init again
				xPos = itemsPosition[0].localPosition.x;
			}
			//get reward
			LotteryExInfo rewardItem = new LotteryExInfo();
			rewardItem.lerid = itemObj.GetLong("lerid");
			rewardItem.state = itemObj.GetInt("state");
			rewardItem.icon = itemObj.GetUtfString("icon");
			rewardItem.title = itemObj.GetUtfString("title");
			rewardItem.desc = itemObj.GetUtfString("desc");
			
			//create object
			GameObject go = null;
			// Existing children are reused in list order and re-covered with the new data; only
			// items beyond the current child count are instantiated.
			if(i < itemsGroup.childCount){
				//get from item group
				go = itemsGroup.GetChild(i).gameObject;
				go.GetComponent<LotteryExItem>().ResetItem(rewardItem);
				go.GetComponent<LotteryExItem>().Cover();
			}else{
				//generate new one
				go = CreateItem(rewardItem);
				go.transform.parent = itemsGroup;
			}
			//set localPosition
			go.transform.localPosition = new Vector3(xPos,yPos,-0.1f * (zPos++));
			column ++;
			if(column % maxColumn == 0){
				//next row
				yPos -= yStep;
			}else{
				xPos += xStep;
			}
		}
		//check state
		int lotteryState = param.GetInt("lotterystate");
		// In the list state the start button shows only while timeleft is positive, and the
		// refresh label reads as free when its next cost is 0.
		if(lotteryState == STATUS_STATE_LIST){
			//list state
			//param
			int timeleft = param.GetInt("timeleft");
			int refreshcost = param.GetInt("refreshcost");
			int nextTimeStartCost = param.GetInt("nexttimestartcost");
			int nextTimeRefreshCost = param.GetInt("nexttimerefreshcost");
			//show btn
			if(timeleft > 0){
				startBtn.transform.parent.gameObject.SetActive(true);
				startBtn.controlIsEnabled = true;
				startCostLabel.Text = string.Format(I18NManager.Instance.GetProp("lotteryex.startcost"),string.Empty + nextTimeStartCost);
			}else{
				startBtn.transform.parent.gameObject.SetActive(false);
				startBtn.controlIsEnabled = false;
			}
			//refresh
			refreshBtn.transform.parent.gameObject.SetActive(true);
			refreshBtn.controlIsEnabled = true;
			if(nextTimeRefreshCost == 0){
				refreshCostLabel.Text = I18NManager.Instance.GetProp("lotteryex.refreshcost.free");
			}else{
				refreshCostLabel.Text = string.Format(I18NManager.Instance.GetProp("lotteryex.refreshcost"),string.Empty + nextTimeRefreshCost);
			}
			//show all items
			for(int i = 0; i < itemsGroup.childCount;i++){
				LotteryExItem item = itemsGroup.GetChild(i).GetComponent<LotteryExItem>();
				// Items open after random 0.1 to 0.6 second delays.
				item.DelayToOpen(UnityEngine.Random.Range(0.1f,0.6f));
			}
		}else if(lotteryState == STATUS_STATE_LOTTERY){
			//lottery ex ing
			//hide btn
			startBtn.transform.parent.gameObject.SetActive(false);
			// While a draw is under way both buttons are hidden, which leaves item clicks as the
			// only action.
			startBtn.controlIsEnabled = false;
			//refresh
			refreshBtn.transform.parent.gameObject.SetActive(false);
			refreshBtn.controlIsEnabled = false;
		}
	}
	
	private void OnPanelCompleteDismiss1(){
	}
	
	private void OnPanelCompleteBring1(){
	}
	
	//------------------------------
	// call when show myself
	//------------------------------
	public override void ShowPanel(){
		base.ShowPanel();
	}
	
	//------------------------------
	// on close pressed
	//------------------------------
	private void OnClosePressed(IUIObject uiObj){
		HidePanel();
	}
	
	//------------------------------
	// create item
	//------------------------------
	private GameObject CreateItem(LotteryExInfo info){
		GameObject go = Instantiate(lotteryExPrefab) as GameObject;
		LotteryExItem item = go.GetComponent<LotteryExItem>();
		ChangeUIEventArgs arg = new ChangeUIEventArgs();
		arg.Data = info;
		// Each new item gets its reward info and SendLotteryExGetReward as its click handler, so a
		// click on any grid item leads there.
		arg.SendDelegate = new EZValueChangedDelegate(SendLotteryExGetReward);
		item.MyInit(arg);
		return go;
	}

	//------------------------------
	// disappear
	//------------------------------
	public override void HidePanel(){
		base.HidePanel();
	}

	/// <summary>
	/// call when open from persent
	/// </summary>
	public void OpenSelf(){
		title.Text = I18NManager.Instance.GetProp("lottery.panel.title");
		// The panel is shown without waiting for the status reply; the wait panel covers the gap.
		SendLotteryExStatus();
		ShowPanel();
	}
	
	//------------------------------
	// get reward
	//------------------------------
	private void SendLotteryExGetReward(IUIObject obj){
		//check click loop
		if(userClickedItem != null){
			// userClickedItem stays set until the reply is handled, so further item clicks are
			// ignored while a reward request is pending.
			return;
		}
		userClickedItem = obj;
		//send request
		SelveLix.Data.UJObject sendObj = SelveLix.Data.UJObject.NewInstance();
		// The request names no item; the lerid in the reply says which reward was won.
		client.SendRequest(CMD_LOTTERYEX_GET_REWARD,sendObj);
		WaitPanelCtrl.Instance.ShowPanel();
	}
	
	private void LoadLotteryExGetReward(int cmd,SelveLix.Data.UJObject param){
		WaitPanelCtrl.Instance.HidePanel();
		//check state
		if(param.GetInt("state") == -1){
			//error
			userClickedItem = null;
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		//param
		int nextTimeStartCost = param.GetInt("nexttimestartcost");
		int nextTimeRefreshCost = param.GetInt("nexttimerefreshcost");
		int timeleft = param.GetInt("timeleft");
		// This button and cost update repeats the list-state logic of LoadLotteryExStatus with the
		// values from this reply.
		if(timeleft > 0){
			startBtn.transform.parent.gameObject.SetActive(true);
			startBtn.controlIsEnabled = true;
			startCostLabel.Text = string.Format(I18NManager.Instance.GetProp("lotteryex.startcost"),string.Empty + nextTimeStartCost);
		}else{
			startBtn.transform.parent.gameObject.SetActive(false);
			startBtn.controlIsEnabled = false;
		}
		//refresh
		refreshBtn.transform.parent.gameObject.SetActive(true);
		refreshBtn.controlIsEnabled = true;
		if(nextTimeRefreshCost == 0){
			refreshCostLabel.Text = I18NManager.Instance.GetProp("lotteryex.refreshcost.free");
		}else{
			refreshCostLabel.Text = string.Format(I18NManager.Instance.GetProp("lotteryex.refreshcost"),string.Empty + nextTimeRefreshCost);
		}
		//show reward
		ShowReward(param.GetLong("lerid"));
		UserManager.Instance.SendLoadCityResource();
	}

	/// <summary>
	/// Shows the reward.
	/// </summary>
	/// <param name='lerid'>
	/// Reward id.
	/// </param>
	private void ShowReward(long lerid){
		//cast as lottery ex item
		LotteryExItem item = userClickedItem.Data as LotteryExItem;
		// The clicked control's Data is read as the LotteryExItem it belongs to.
		long clickedLerid = item.Lerid;
		//swap
		if(lerid != clickedLerid){
			//find lerid
			for(int i=0;i<itemsGroup.childCount;i++){
				LotteryExItem next = itemsGroup.GetChild(i).GetComponent<LotteryExItem>();
				if(next.Lerid == lerid){
					next.Data.state = 0;
					next.ExchangeWith(item);
					break;
				}
			}
		}else{
			//show
			item.Data.state = 0; //opened
			item.ResetItem(item.Data);
		}
		item.Open();
		// Cleared only after the reveal, which lets item clicks through again.
		userClickedItem = null;
		//open the others
		StartCoroutine(_showAll(item));
	}
	
	private IEnumerator _showAll(System.Object obj){
		// The other items open one second after the win, each 0.1 s after the one before, and the
		// won item is skipped.
		yield return new WaitForSeconds(1.0f);
		int order = 0;
		for(int i=0;i<itemsGroup.childCount;i++){
			LotteryExItem _item = itemsGroup.GetChild(i).GetComponent<LotteryExItem>();
			if(_item != obj){
				_item.DelayToOpen(0.1f * order++);
			}
		}
	}
	
	/// <summary>
	/// Runs in three phases: it covers each item except obj at 0.1 s steps, gathers all items
	/// toward this panel's object, then stops the following and restores the saved positions at 0.1
	/// s steps. With obj null, as called from LoadLotteryExStart, every item is covered.
	/// </summary>
	private IEnumerator _hideAll(System.Object obj = null){
		int order = 0;
		for(int i=0;i<itemsGroup.childCount;i++){
			LotteryExItem _item = itemsGroup.GetChild(i).GetComponent<LotteryExItem>();
			if(_item != obj){
				_item.DelayToCover(0.1f * order++);
			}
		}
		// Waits as long as the last cover delay; with 8 items that is 0.8 s.
		yield return new WaitForSeconds(order * 0.1f);
		order = 0;
		//animate
		for(int i=0;i<itemsGroup.childCount;i++){
			LotteryExItem _item = itemsGroup.GetChild(i).GetComponent<LotteryExItem>();
			// Positions are saved before following so the restore phase can put each item back in
			// its grid slot.
			_item.SavePosition();
			_item.DelayToAnimateFollow(gameObject,0.1f * order++);
		}
		// Example: with 8 items this waits 0.1 * 8 + 0.5 = 1.3 s, so the last follow gets half a
		// second to run after its 0.7 s start.
		yield return new WaitForSeconds(0.1f * order + 0.5f);
		//restore
		order = 0;
		for(int i=0;i<itemsGroup.childCount;i++){
			LotteryExItem _item = itemsGroup.GetChild(i).GetComponent<LotteryExItem>();
			_item.AbortFollow();
			_item.DelayToRestorePosition(0.1f * order++);
		}
	}
	
	private IEnumerator _animateToCover(){
		yield return new WaitForSeconds(0.1f);
		int order = 0;
		//animate
		for(int i=0;i<itemsGroup.childCount;i++){
			LotteryExItem _item = itemsGroup.GetChild(i).GetComponent<LotteryExItem>();
			_item.DelayToAnimateFollow(gameObject,0.1f * order++);
		}
		yield return new WaitForSeconds(0.1f * order + 0.5f);
	}
}
