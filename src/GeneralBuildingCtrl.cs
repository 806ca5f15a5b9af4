using System;
using SelveLix.Data;
using UnityEngine;

/// <summary>
/// 武将院
/// </summary>
public class GeneralBuildingCtrl : AbstractCityBuildingCtrl
{
	public GameObject namePanelPrefab;

	public Vector3 nameDelta;

	public GameObject upgradingEffectPrefab;

	private GameObject upgradingEffect;

	private AudioSource audioSource;

	public GameObject selectPivotPrefab;

	/// <summary>
	/// 显示2个按钮的回调
	/// </summary>
	public void TwoBtnCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		// Both out flags start false, so commands not listed keep the menu open and keep its
		// callback.
		closePanel = destoryCallBack = false;
		GeneralManagerPanelCtrl managerpanel = ResourceLoader.Instance.GetObjectOf<GeneralManagerPanelCtrl>();
		switch (callBackCMD)
		{
			case CityTwoBtnUICtrl.BTN_CMD_CANCEL:
				closePanel = destoryCallBack = true;
				break;
			case CityTwoBtnUICtrl.BTN_CMD_COMPLETE_BRING_IN:
				//不用加载，加载完成的话会自动弹出
				break;
			case CityTwoBtnUICtrl.BTN_CMD_LEFT_PRESSED:
				managerpanel.OpenSelf(0);
				closePanel = destoryCallBack = true;
				break;
			case CityTwoBtnUICtrl.BTN_CMD_RIGHT_PRESSED:
				// The upgrade button either asks the server for upgrade rules when the building is
				// idle or opens the speed-up panel when it is upgrading; in both cases the menu
				// closes.
				switch (this.selfCityBuilding.State)
				{
					case CityBuilding.BUILDING_STATE_NORMAL:
						//请求升级规则
						cityManager.SendLoadCityUpgradeInfo(selfCityBuilding.Id);
						break;
					case CityBuilding.BUILDING_STATE_UPGRADING:
						//加载加速界面
						ChangeUIEventArgs CUIargs = SpeedUpPanelCtrl.CreateArgs(SpeedUpPanelCtrl.SPEED_UP_SELECT_GOODS, selfCityBuilding.Id);
						SpeedUpPanelCtrl speedUpPanel = ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>();
						speedUpPanel.OpenSelf(this, SpeedUpCallback, new ChangeUIEventArgs(), CUIargs);
						break;
				}
				closePanel = destoryCallBack = true;
				break;
		}
	}

	/// <summary>
	/// 加速回调
	/// </summary>
	public void SpeedUpCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		closePanel = destoryCallBack = false;
		switch (callBackCMD)
		{
			// When a speed-up finishes, resources and the building's completion are reloaded, and
			// the build list is refreshed only if that panel exists.
			case SpeedUpPanelCtrl.MSG_SPEEDUP_DONE:
				// 刷新资源
				UserManager.Instance.SendLoadCityResource(false);
				// 发送更新描述
				cityManager.SendLoadBuildingComplete(selfCityBuilding.Id);
				// 刷新列表
				if (cityManager.CityBuildListPanelCtrl!=null)
				{
					cityManager.CityBuildListPanelCtrl.SpeedUpCall();
				}
				closePanel = destoryCallBack = true;
				break;
			case SpeedUpPanelCtrl.MSG_SPEEDUP_INSTANT_BUILD:
			case SpeedUpPanelCtrl.MSG_SPEEDUP_CANCEL_BUILD:
			case SpeedUpPanelCtrl.MSG_SPEEDUP_CLICK_BUILD:
				//ignore
				break;
			case SpeedUpPanelCtrl.MSG_SPEEDUP_PANEL_QUIT:
				closePanel = destoryCallBack = true;
				break;
			case SpeedUpPanelCtrl.MSG_SPEEDUP_OPEN:
			case SpeedUpPanelCtrl.MSG_SPEEDUP_AGAIN_SPEED:
			case SpeedUpPanelCtrl.MSG_SPEEDUP_USE_GOODS:
			case SpeedUpPanelCtrl.MSG_SPEEDUP_SWITCH_BTN:
				//ignore
				break;
		}
	}

	private void OnBuildingUpgradeInfo(BuildingUpgradeInfo upgradeInfo)
	{
		// Every building controller receives this event, so each one ignores upgrade info that
		// belongs to another building.
		if (this.selfCityBuilding.Id != upgradeInfo.CurData.Cbid)
		{
			return;
		}
		CityUpgradePanelCtrl _panel = ResourceLoader.Instance.GetObjectOf<CityUpgradePanelCtrl>();
		_panel.ShowPanel(this, OnUpgradeCallBack, null, upgradeInfo);
	}

	private void OnUpgradeCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		CityTwoBtnUICtrl callerPanel = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		closePanel = destoryCallBack = false;
		switch (callBackCMD)
		{
			case CityUpgradePanelCtrl.BTN_CMD_CANCEL:
				closePanel = destoryCallBack = true;
				break;
			case CityUpgradePanelCtrl.BTN_CMD_START_SHOW:
				// Hides the two-button menu as the upgrade panel starts to appear, so both are not
				// shown at once.
				callerPanel.HidePanel();
				break;
			case CityUpgradePanelCtrl.BTN_CMD_UPGRADE:
				cityManager.SendLoadUpgradeBuilding(this.selfCityBuilding.Id, UserManager.Instance.playerInfo.CityId, false);
				closePanel = destoryCallBack = true;
				break;
		}
	}

	/// <summary>
	/// Upgrading state creates a new effect attached under "pos/pos_&lt;PrototypeId&gt;"; any other
	/// state destroys the effect held in upgradingEffect.
	/// </summary>
	private void AutoUpgradingEffectLogic(int uState)
	{
		if (uState == CityBuilding.BUILDING_STATE_UPGRADING)
		{
			CityStyleCtrl cityStyle = (CityStyleCtrl)GameObject.FindObjectOfType(typeof(CityStyleCtrl));
			upgradingEffect = Instantiate(upgradingEffectPrefab )as GameObject;
			upgradingEffect.SetActiveRecursively(true);
			GameObject container = GameObject.Find("pos");
			Transform posDefine = container.transform;
			Transform pos = posDefine.FindChild("pos_" + this.selfCityBuilding.PrototypeId);
			Util.AppendTransformToTransform(upgradingEffect.transform, pos);

		}
		else
		{
			UnityEngine.Object.Destroy(upgradingEffect);
		}
	}

	public override void Awake()
	{
		base.Awake();

		// Subscribed in Awake, so the handlers run for any building id and each must filter by
		// selfCityBuilding.Id.
		cityManager.OnBuildingUpgradeFunction += OnBuildingUpgrade;
		cityManager.OnLoadBuildingUpgradeInfo += OnBuildingUpgradeInfo;
		cityManager.OnBuildingStateUp += OnCompleteBuilding;
	}

	public override void Init()
	{
		base.Init();
		this.InitCityStyle();
		GameObject namePanel =Instantiate(namePanelPrefab)as GameObject;
		namePanel.GetComponent<BillboardCtrl>().Init(this.transform, nameDelta);
		namePanel.GetComponent<CityFuncBuildingNamePanel>().Init(selfCityBuilding);
		// 创建显示选中建筑
		GameObject selectPivot = Instantiate(selectPivotPrefab.transform.Find("xz_" + selfCityBuilding.PrototypeId).gameObject)as GameObject;
		selectPivot.name = "xz_" + selfCityBuilding.PrototypeId + "_show";
		selectPivotRenderer = selectPivot.renderer;
		selectPivotRenderer.enabled = false;
		
		// 处理升级完成后的时间
		this.SetUpgradeTimeState(selfCityBuilding.State);

		// A building that is already upgrading when loaded gets its effect right away, because no
		// state-change event will create it.
		if (selfCityBuilding.State == CityBuilding.BUILDING_STATE_UPGRADING)
		{
			this.AutoUpgradingEffectLogic(selfCityBuilding.State);
		}
	}

	public  override void Start()
	{
		base.Start();
		audioSource = this.GetComponent<AudioSource>();
	}

	public override void Destory()
	{
		base.Destory();
	}

	public override void OnBuildingPressed(IUIObject obj)
	{
		CityCropTwoBtnUICtrl callerPanel = FindObjectOfType(typeof(CityCropTwoBtnUICtrl)) as CityCropTwoBtnUICtrl;
		// The press is ignored while the crop two-button menu is open.
		if (callerPanel!=null&&callerPanel.IsShowing )
		{
			return;
		}				
		
		StartCoroutine(this.HighlightBuilding());
		SoundManager.Instance.PlayBuildingClick(audioSource, selfCityBuilding.PrototypeId);
		CityTwoBtnUICtrl _panel = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		ChangeUIEventArgs _uiArgs = _panel.CreateSelfArgs( selfCityBuilding  );
		_panel.ShowPanel( this, TwoBtnCallback,null, _uiArgs);
	}

	private void OnCompleteBuilding(CityBuilding other, CityBuilding self)
	{
		if(other.Id != this.selfCityBuilding.Id )
		{
			return;
		}
		// The cached state (self) is compared with the server state (other) to find the
		// transition: upgrading to normal plays the completion effects, and normal to upgrading
		// starts the effect and sends a completion request.
		switch (self.State)
		{
			case CityBuilding.BUILDING_STATE_UPGRADING:
				switch (other.State)
				{
					case CityBuilding.BUILDING_STATE_UPGRADING:
						this.selfCityBuilding.UpdateUpgradeState(other);
						//没有完成，时间计时
						upgradeTimeState = UPGRADE_TIME_WATCH;
						break;
					case CityBuilding.BUILDING_STATE_NORMAL:
						this.selfCityBuilding.UpdateUpgradeState(other);
						this.AutoUpgradingEffectLogic(selfCityBuilding.State);
						//刷新城池样式
						cityManager.RefreshCityStyleByUpgrade(selfCityBuilding);
						//升级完成的特效
						this.OpenUpgradeEffect(Vector3.zero, audioSource);
						//完成了，关闭计时列
						upgradeTimeState = UPGRADE_TIME_OFF;
						break;
				}
				break;
			case CityBuilding.BUILDING_STATE_NORMAL:
				switch (other.State)
				{
					case CityBuilding.BUILDING_STATE_UPGRADING:
						this.selfCityBuilding.UpdateUpgradeState(other);
						this.AutoUpgradingEffectLogic(selfCityBuilding.State);
						//刷新城池样式
						cityManager.RefreshCityStyleByUpgrade(selfCityBuilding);
						//注意！此处并非立即切换计时状态，是发送信息去buildinglistpanel
						//	builingCtrl这里加载，至于buildling的加载，加载详细再说。
						upgradeTimeState = UPGRADE_TIME_SEND_COMPLETE;
						break;
					case CityBuilding.BUILDING_STATE_NORMAL:
						this.selfCityBuilding.UpdateUpgradeState(other);
						break;
				}
				break;
			case CityBuilding.BUILDING_STATE_CREATING:
			case CityBuilding.BUILDING_STATE_FINISH_ONLY:
				//防止重入
				break;
		}
		// If the two-button menu is currently bound to this building, it is shown again so it
		// reflects the new state.
		CityTwoBtnUICtrl _panel = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		if (_panel.IsBingSelfBuilding(selfCityBuilding))
		{
			ChangeUIEventArgs _uiArgs = _panel.CreateSelfArgs(selfCityBuilding);
			_panel.ShowPanel(this, TwoBtnCallback, null, _uiArgs); 
		}
	}

	/// <summary>
	/// 升级回调
	/// </summary>
	private void OnBuildingUpgrade(CityBuilding other, CityBuilding self)
	{
		if (other.Id != this.selfCityBuilding.Id )
		{
			return ;
		}
		SoundManager.Instance.PlayBuildingUpgradeSjj(audioSource);
		UserManager.Instance.SendLoadCityResource( false );
		// The effect is decided from the new state before that state is copied into self.
		this.AutoUpgradingEffectLogic(other.State);
		self.UpdateUpgradeState(other);
		this.SetUpgradeTimeState(selfCityBuilding.State);
	}

	protected override void Update()
	{
		base.Update();
		// WATCH checks FinishTime each frame; once time runs out it moves to SEND_COMPLETE, which
		// sends one completion request and then turns the timer OFF.
		switch (upgradeTimeState)
		{
			case UPGRADE_TIME_ON:
			case UPGRADE_TIME_OFF:
				break;
			case UPGRADE_TIME_WATCH:
				long leftTime = 0;
				bool continueWatch = Util.QuickJudgeTimeState(selfCityBuilding.FinishTime, out leftTime);
				if (!continueWatch)
				{
					upgradeTimeState = UPGRADE_TIME_SEND_COMPLETE;
				}
				break;
			case UPGRADE_TIME_SEND_COMPLETE:
				cityManager.SendLoadBuildingComplete(selfCityBuilding.Id);
				upgradeTimeState = UPGRADE_TIME_OFF;
				break;
		}

	}


}
