/*
 * Shows a two-button panel for one building. ShowPanel stores the caller's callback, sender and
 * attribute, and LoadContent then binds the building and sets the title and right buttons from its
 * state. Each button press goes through QuickCallBack with a command code. The callback's out
 * flags decide whether to drop the stored callback and hide the panel. While the bound building is
 * upgrading, Update writes a countdown into the speed button until the finish time.
 */
using UnityEngine;

public class CityTwoBtnUICtrl : AbstractBasePanelCtrl {
	#region consts
	private const int LEFT_BTN_MANAGE = 0;
	private const int RIGHT_BTN_UPGRADE = 0;
	private const int RIGHT_BTN_SPEED = 1;
	public const int BTN_CMD_RIGHT_PRESSED = 1;
	public const int BTN_CMD_LEFT_PRESSED = 2;
	public const int BTN_CMD_CANCEL = 3;
	public const int  BTN_CMD_COMPLETE_BRING_IN = 4;
	#endregion
	//properties
	public UIButton[] leftBtns;
	public UIButton[] rightBtns;
	public UIButton buttonBackGround;
	public SpriteText title;
	private Util.ChangeUIEventCallBack callback;
	private object sender;
	private ChangeUIEventArgs attribute;
	/// <summary>
	/// 标志刷新
	/// </summary>
	private bool initedTimer;
	private CityBuilding commonCityBuilding;
	
	public CityBuilding CommonCityBuilding {
		get {
			return commonCityBuilding;
		}
	}

	#region callback Methods
	protected override void Awake() {
		base.Awake();
	}
	public bool IsBingSelfBuilding(CityBuilding selfBuilding) {
		// Callers use this to re-show the panel only when it is visible and bound to a building
		// with the same id.
		if(!IsShowing) {
			return false;
		}
		if(commonCityBuilding == null) {
			return false;
		}
		if(commonCityBuilding.Id != selfBuilding.Id) {
			return false;
		}
		return true;
	}
	#endregion
	#region method
	private void OnPanelCompleteDismiss1() {
		/// reset
		callback = null;
		sender = null;
		attribute = null;
		initedTimer = false;
	}

	private void OnPanelCompleteBring1() {
		QuickCallBack(BTN_CMD_COMPLETE_BRING_IN, sender, ChangeUIEventArgs.Empty);
	}

	public override void Init() {
		base.Init();
		OnPanelCompleteDismiss = OnPanelCompleteDismiss1;
		OnPanelCompleteBring = OnPanelCompleteBring1;
		//set left button style and event
		for(int i = 0; i < leftBtns.Length; i++) {
			leftBtns[i].SetValueChangedDelegate(OnLeftBtnPressed);
			// Left button captions come from the keys "building.ep.leftbtn.0",
			// "building.ep.leftbtn.1" and so on.
			leftBtns[i].Text = I18NManager.Instance.GetProp("building.ep.leftbtn." + i);
		}
		for(int i = 0; i < rightBtns.Length; i++) {
			rightBtns[i].SetValueChangedDelegate(OnRightBtnPressed);
		}

		buttonBackGround.SetValueChangedDelegate(OnBackBtnPressed);
	}
	protected override UIPanelBase GetBasePanel() {
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	/// <summary>
	/// 没有后面的逻辑,只有状态二时
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="args"></param>
	private void LoadContent(object sender, ChangeUIEventArgs args) {
		commonCityBuilding = args.Data as CityBuilding;
		Debug.Log("////////=================" + commonCityBuilding.Name);
		title.Text = string.Format(I18NManager.Instance.GetProp("building.ep.title.format"), commonCityBuilding.Name, commonCityBuilding.Level);
		// A built building gets a caption on the speed button, and the two right buttons are
		// toggled one way. An upgrading building toggles them the other way, clears the caption
		// and starts the countdown. Other states leave the buttons as they were.
		switch(commonCityBuilding.State) {
			case Const.BUILDING_STATE_COMPLETE :
				rightBtns[RIGHT_BTN_SPEED].Text = I18NManager.Instance.GetProp("building.ep.rightbtn.0");
				rightBtns[RIGHT_BTN_SPEED].spriteText.SetCharacterSize(30f);
				HideTransform(rightBtns[RIGHT_BTN_SPEED].transform, true);
				HideTransform(rightBtns[RIGHT_BTN_UPGRADE].transform, false);
				break;
			case Const.BUILDING_STATE_UPGRADING :
				rightBtns[RIGHT_BTN_SPEED].spriteText.SetCharacterSize(26f);
				rightBtns[RIGHT_BTN_SPEED].Text = string.Empty;
				HideTransform(rightBtns[RIGHT_BTN_SPEED].transform, false);
				HideTransform(rightBtns[RIGHT_BTN_UPGRADE].transform, true);
				initedTimer = true;
				break;
		}
		if(!IsShowing) {
			ShowPanel();
		}
	}

	private void OnLeftBtnPressed(IUIObject uiObj) {
		QuickCallBack(BTN_CMD_LEFT_PRESSED, sender, ChangeUIEventArgs.Empty);
	}

	public void OnRightBtnPressed(IUIObject uiObj) {
		QuickCallBack(BTN_CMD_RIGHT_PRESSED, sender, ChangeUIEventArgs.Empty);
	}

	private void OnBackBtnPressed(IUIObject uiObj) {
		QuickCallBack(BTN_CMD_CANCEL, sender, ChangeUIEventArgs.Empty);
	}

	public void ShowPanel(object sender, Util.ChangeUIEventCallBack callback, ChangeUIEventArgs attribute, ChangeUIEventArgs args) {
		this.callback = callback;
		this.sender = sender;
		this.attribute = attribute;
		// LoadContent does not read the sender passed to it; button presses forward the stored
		// sender instead.
		LoadContent(null, args);
	}
	public ChangeUIEventArgs CreateSelfArgs(CityBuilding building) {
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data = building;
		return args;
	}

	public override void ShowPanel() {
		base.ShowPanel();
	}

	public override void HidePanel() {
		base.HidePanel();
	}

	private void QuickCallBack(int callBackCMD, object sender, ChangeUIEventArgs args) {
		if(callback == null) {
			return;
		}
		// The callback sets both flags. If destroy is set, later presses are ignored until the
		// next ShowPanel.
		bool closePanel, destroyCallBack;
		callback(callBackCMD, sender, args, out destroyCallBack, out closePanel, attribute);
		if(destroyCallBack) {
			callback = null;
			sender = null;
			attribute = null;
		}
		if(closePanel) {
			HidePanel();
		}
	}
	#endregion

	#region
	private void Update() {
		if(!initedTimer) {
			return;
		}
		long result = commonCityBuilding.FinishTime;
		long curSecond = (long)UserManager.curTime;
		// Example: FinishTime 1000 and curTime 940 show 60 seconds. Past the finish time the value
		// is clamped to 0, shown once, and the countdown stops.
		long second = result - curSecond;
		if(second < 0) {
			second = 0;
		}
		string timeStr = DateTimeUtil.GetTimeStr(second, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
		rightBtns[RIGHT_BTN_SPEED].Text = timeStr;
		if(curSecond >= result) {
			initedTimer = false;
		}
	}
	#endregion
}
