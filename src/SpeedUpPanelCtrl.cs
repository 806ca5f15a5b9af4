using SelveLix;
using SelveLix.Data;
using UnityEngine;

/// <summary>
/// Speed-up panel for any running timer (building, crop, army, treatment, search, technology, star
/// upgrade). OpenSelf asks the server for the speed-up options of the timer named by CreateArgs
/// and shows them once they arrive; pressing an option spends its jade on the timer. The caller's
/// callback hears the steps through the MSG_SPEEDUP_ codes and its out flags decide whether the
/// binding is dropped and the panel closed.
/// </summary>
public class SpeedUpPanelCtrl : AbstractBasePanelCtrl {
	// 2500-2503 are the market's (ECommandId).
	public const int CMD_LOAD_SPEED_UP = 2510;
	public const int CMD_SPEED_UP = 2511;
	private const int STATUS_NORMAL = 1;

	// Timer types, the ACCELERATE_TYPE values of SpeedUpData.
	public const int BUILDING_TYPE = SpeedUpData.ACCELERATE_TYPE_BUILDING;
	public const int SPEEDUP_BUILDING = SpeedUpData.ACCELERATE_TYPE_BUILDING;
	public const int SPEED_UP_SELECT_GOODS = SpeedUpData.ACCELERATE_TYPE_BUILDING;
	public const int PRODUCE_TYPE = SpeedUpData.ACCELERATE_TYPE_CROP;

	/// <summary>The options have been brought in.</summary>
	public const int MSG_SPEEDUP_OPEN = 1;
	/// <summary>An option that cuts a set time was pressed.</summary>
	public const int MSG_SPEEDUP_CLICK_BUILD = 2;
	/// <summary>Not sent by this panel.</summary>
	public const int MSG_SPEEDUP_SWITCH_BTN = 3;
	/// <summary>The player turned down buying jade for an option.</summary>
	public const int MSG_SPEEDUP_CANCEL_BUILD = 4;
	/// <summary>The timer is over.</summary>
	public const int MSG_SPEEDUP_DONE = 5;
	/// <summary>An option was spent and the timer still runs.</summary>
	public const int MSG_SPEEDUP_USE_GOODS = 6;
	/// <summary>The panel shows the options again for the shortened timer.</summary>
	public const int MSG_SPEEDUP_AGAIN_SPEED = 7;
	/// <summary>The player left the panel, by its close button or for the shop.</summary>
	public const int MSG_SPEEDUP_PANEL_QUIT = 8;
	/// <summary>The option that finishes the timer at once was pressed.</summary>
	public const int MSG_SPEEDUP_INSTANT_BUILD = 9;

	public SpriteText remainTimeText;
	public SpriteText curJadeText;
	public UIScrollList itemList;
	public GameObject itemPrefab;
	public UIButton closeBtn;

	private NetClient client;
	private Util.ChangeUIEventCallBack callback;
	private object sender;
	private ChangeUIEventArgs attribute;
	private int speedUpType;
	private long targetId;
	private SpeedUpData data;

	/// <summary>
	/// type is one of the SpeedUpData.ACCELERATE_TYPE values, id the building, crop, queue or
	/// general whose timer is sped up.
	/// </summary>
	public static ChangeUIEventArgs CreateArgs(int type, long id) {
		return new ChangeUIEventArgs(type, id);
	}

	protected override void Awake() {
		base.Awake();
		// Registered here so the options reply is caught even before Init has run.
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
	}

	public override void Init() {
		base.Init();
		OnPanelCompleteBring = OnPanelCompleteBring1;
		OnPanelCompleteDismiss = OnPanelCompleteDismiss1;
		closeBtn.SetValueChangedDelegate(OnPressClose);
	}

	protected override UIPanelBase GetBasePanel() {
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		client.RemoveResponseListener(OnResponse);
	}

	/// <summary>
	/// Opening is asynchronous: the panel shows when the options arrive. args comes from CreateArgs.
	/// </summary>
	public void OpenSelf(object sender, Util.ChangeUIEventCallBack callback, ChangeUIEventArgs attribute, ChangeUIEventArgs args) {
		this.callback = callback;
		this.sender = sender;
		this.attribute = attribute;
		speedUpType = args.Id;
		targetId = (long)args.Data;
		SendLoadSpeedUp();
	}

	private void SendLoadSpeedUp() {
		UJObject param = UJObject.NewInstance();
		param.PutInt("type", speedUpType);
		param.PutLong("id", targetId);
		client.SendRequest(CMD_LOAD_SPEED_UP, param);
	}

	private void SendSpeedUp(SpeedUpItemData item) {
		UJObject param = UJObject.NewInstance();
		param.PutInt("type", speedUpType);
		param.PutLong("id", targetId);
		param.PutInt("item", item.Id);
		client.SendRequest(CMD_SPEED_UP, param);
	}

	private void OnResponse(int cmd, UJObject param) {
		if (cmd != CMD_LOAD_SPEED_UP && cmd != CMD_SPEED_UP) {
			return;
		}
		if (param == null) {
			TipBoxCtrl.Instance.Show("Response Error. Class SpeedUpPanelCtrl.cmd:" + cmd);
			return;
		}
		// A reply that comes after the panel was left has no timer to show.
		if (callback == null && !IsShowing) {
			return;
		}
		if (param.GetInt("state") != STATUS_NORMAL) {
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		data = new SpeedUpData();
		data.LoadFromUJObject(param);
		switch (cmd) {
			case CMD_LOAD_SPEED_UP:
				LoadContent();
				if (!IsShowing) {
					ShowPanel();
				}
				break;
			case CMD_SPEED_UP:
				if (IsTimerOver()) {
					FinishTimer();
					break;
				}
				ShowSpedUp();
				QuickCallBack(MSG_SPEEDUP_USE_GOODS, this, ChangeUIEventArgs.Empty);
				if (IsShowing) {
					LoadContent();
					QuickCallBack(MSG_SPEEDUP_AGAIN_SPEED, this, ChangeUIEventArgs.Empty);
				}
				break;
		}
	}

	private void LoadContent() {
		curJadeText.Text = data.CurJade.ToString();
		UpdateRemainTime();
		itemList.ClearList(true);
		SpeedUpItemData[] items = data.RequireSpeedUps ?? new SpeedUpItemData[0];
		for (int i = 0; i < items.Length; i++) {
			itemList.AddItem(CreateItem(items[i]));
		}
	}

	private GameObject CreateItem(SpeedUpItemData item) {
		GameObject go = Instantiate(itemPrefab) as GameObject;
		UIButton btn = go.GetComponentInChildren<UIButton>();
		btn.Text = item.Desc + "  " + item.CostCash;
		// The press handler reads the option back from the button.
		btn.Data = item;
		btn.SetValueChangedDelegate(OnPressItem);
		return go;
	}

	private bool IsTimerOver() {
		return data.FinishTime <= (long)UserManager.curTime;
	}

	private void UpdateRemainTime() {
		long left = data.FinishTime - (long)UserManager.curTime;
		remainTimeText.Text = DateTimeUtil.GetTimeStr(left < 0 ? 0L : left, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
	}

	/// <summary>
	/// A speed-up that leaves the timer running shows at once: the city's resources reload for the cash spent, and a
	/// building's upgrade takes its new end (its callers act only when the timer is over), in the city and the upgrading list.
	/// </summary>
	private void ShowSpedUp() {
		UserManager.Instance.SendLoadCityResource(false);
		if (speedUpType != BUILDING_TYPE) {
			return;
		}
		CityManager city = CityManager.Instance;
		city.GetCityBuildingById(targetId).FinishTime = data.FinishTime;
		if (city.CityBuildListPanelCtrl != null) {
			city.CityBuildListPanelCtrl.SpeedUpCall();
		}
	}

	private void FinishTimer() {
		data = null;
		QuickCallBack(MSG_SPEEDUP_DONE, this, ChangeUIEventArgs.Empty);
	}

	void Update() {
		if (data == null || !IsShowing) {
			return;
		}
		UpdateRemainTime();
		// A timer that runs out while the options are up needs no speed-up any more.
		if (IsTimerOver()) {
			FinishTimer();
		}
	}

	private void OnPressItem(IUIObject obj) {
		SpeedUpItemData item = ((UIButton)obj).Data as SpeedUpItemData;
		if (item.CostCash > data.CurJade) {
			if (!GameManager.GetInstance().IsShowShop) {
				TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("city.upgrade.cash.no.enough"));
				return;
			}
			ConfirmBoxCtrl.Instance.OpenSelf(this, OnConfirmBoxShopCallBack, new ChangeUIEventArgs(),
				ConfirmBoxCtrl.CreateSelfArgs(null, I18NManager.Instance.GetProp("nocash.content"),
					I18NManager.Instance.GetProp("nocash.yesbtn"),
					I18NManager.Instance.GetProp("nocash.nobtn")));
			return;
		}
		QuickCallBack(item.IsCompleteAtOnce() ? MSG_SPEEDUP_INSTANT_BUILD : MSG_SPEEDUP_CLICK_BUILD, this, new ChangeUIEventArgs(item));
		SendSpeedUp(item);
	}

	private void OnConfirmBoxShopCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
		closePanel = destoryCallBack = false;
		switch (callBackCMD) {
			case ConfirmBoxCtrl.CMD_CONFIRM_CALLBACK:
				// Ignored while the shop panel is mid-transition, so the press can be retried.
				if (ShopManagerPanelCtrl.Instance().StartAnyTransition) {
					break;
				}
				ShopManagerPanelCtrl.Instance().OpenSelf(0);
				Quit();
				closePanel = destoryCallBack = true;
				break;
			case ConfirmBoxCtrl.CMD_CANCEL_CALLBACK:
				QuickCallBack(MSG_SPEEDUP_CANCEL_BUILD, this, ChangeUIEventArgs.Empty);
				closePanel = destoryCallBack = true;
				break;
		}
	}

	private void OnPressClose(IUIObject obj) {
		Quit();
	}

	/// <summary>
	/// The caller decides through its flags whether the panel closes; with nobody bound it closes.
	/// </summary>
	private void Quit() {
		if (callback == null) {
			HidePanel();
			return;
		}
		QuickCallBack(MSG_SPEEDUP_PANEL_QUIT, this, ChangeUIEventArgs.Empty);
	}

	private void QuickCallBack(int callBackCMD, object sender, ChangeUIEventArgs args) {
		if (callback == null) {
			return;
		}
		bool destoryCallBack, closePanel;
		callback(callBackCMD, sender, args, out destoryCallBack, out closePanel, attribute);
		if (destoryCallBack) {
			callback = null;
			this.sender = null;
			attribute = null;
		}
		if (closePanel) {
			HidePanel();
		}
	}

	private void OnPanelCompleteBring1() {
		QuickCallBack(MSG_SPEEDUP_OPEN, sender, ChangeUIEventArgs.Empty);
	}

	private void OnPanelCompleteDismiss1() {
		callback = null;
		sender = null;
		attribute = null;
		data = null;
		itemList.ClearList(true);
	}
}
