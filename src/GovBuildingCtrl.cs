using System;
using SelveLix.Data;
using UnityEngine;

/// <summary>
/// 官衙
/// </summary>
public class GovBuildingCtrl : AbstractCityBuildingCtrl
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
		GovManagerPanelCtrl managerpanel = ResourceLoader.Instance.GetObjectOf<GovManagerPanelCtrl>();
		closePanel = destoryCallBack = false;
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
			case SpeedUpPanelCtrl.MSG_SPEEDUP_DONE:

				//刷新资源
				UserManager.Instance.SendLoadCityResource( false );
				// 发送更新描述
				cityManager.SendLoadBuildingComplete( selfCityBuilding.Id );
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

	/// <summary>
	/// 加载升级面板
	/// </summary>
	/// <param name='upgradeInfo'>
	/// Upgrade info.
	/// </param>
	private void OnBuildingUpgradeInfo(BuildingUpgradeInfo upgradeInfo)
	{
		if (this.selfCityBuilding.Id != upgradeInfo.CurData.Cbid)
		{
			return;
		}
		CityUpgradePanelCtrl _panel = ResourceLoader.Instance.GetObjectOf<CityUpgradePanelCtrl>();
		_panel.ShowPanel(this, OnUpgradeCallBack, null, upgradeInfo);
	}

	/// <summary>
	/// 升级回调
	/// </summary>
	/// <param name='callBackCMD'>
	/// Call back command.
	/// </param>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='args'>
	/// Args.
	/// </param>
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
				callerPanel.HidePanel();
				break;
			case CityUpgradePanelCtrl.BTN_CMD_UPGRADE:
				// 官衙升级与其他不同
				// 当官衙 + 2 > 保护等级时 需要提示
				if (base.SelfCityBuilding.Level != UserManager.Instance.playerInfo.PvpLimitLevel - 1)
				{
					cityManager.SendLoadUpgradeBuilding(this.selfCityBuilding.Id, UserManager.Instance.playerInfo.CityId, false);
					closePanel = destoryCallBack = true;
				}
				else
				{
					// On this path the flags stay false, so the upgrade panel stays open under the
					// confirm box.
					ConfirmBoxCtrl.Instance.OpenSelf(OnProetectPlayerCallback, string.Format(I18NManager.Instance.GetProp("city.gov.upgrade.protect.tip"), UserManager.Instance.playerInfo.PvpLimitLevel), ChangeUIEventArgs.Empty);
				}
				break;
		}
	}
	
	public void OnProetectPlayerCallback ( int callBackCMD, object sender, ChangeUIEventArgs args1, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr  )
	{
		closePanel = destoryCallBack = false;
		
		switch ( callBackCMD )
		{
		case ConfirmBoxCtrl.CONFIRM_BTN_CMD_CANCEL:
			break;
		case ConfirmBoxCtrl.CONFIRM_BTN_CMD_OK:
			cityManager.SendLoadUpgradeBuilding(this.selfCityBuilding.Id, UserManager.Instance.playerInfo.CityId, false);
			CityUpgradePanelCtrl callerPanel = ResourceLoader.Instance.GetObjectOf<CityUpgradePanelCtrl>();
			//使升级面板关闭
			if(callerPanel.IsShowing)
			{
				callerPanel.DestoryAndClosePanel();
			}
			closePanel = destoryCallBack = true;
			break;
		// Quitting the confirm box closes only that box; the upgrade panel stays open.
		case ConfirmBoxCtrl.CONFIRM_PANEL_QUIT:
			closePanel = destoryCallBack = true;
			break;
		}
	}

	/// <summary>
	/// 自动升级特效逻辑
	/// </summary>
	/// <param name='uState'>
	/// U state.
	/// </param>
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

		cityManager.OnBuildingUpgradeFunction += OnBuildingUpgrade;
		cityManager.OnLoadBuildingUpgradeInfo += OnBuildingUpgradeInfo;
		cityManager.OnBuildingStateUp += OnCompleteBuilding;
	}

	protected override void InitCityStyle()
	{
		CityManager cityManager = (CityManager)GameObject.FindObjectOfType(typeof(CityManager));
		CityStyleCtrl citystyle = (CityStyleCtrl)GameObject.FindObjectOfType(typeof(CityStyleCtrl));
		// The style object is named "style.cb-<PrototypeId>", the name RefreshGovCityStyle
		// searches for to remove the old model.
		string styleName = "style.cb-" + selfCityBuilding.PrototypeId;
		GameObject cityStylePrefab = citystyle.GetCityStylePrefabByIdAndLevel(this.selfCityBuilding.PrototypeId, this.selfCityBuilding.Level);
		// No style prefab for this id and level means no model is placed.
		if (cityStylePrefab != null)
		{
			GameObject cityStyleObj = Instantiate(cityStylePrefab )as GameObject;
			cityStyleObj.name = styleName;
			citystyle.FindPosAndAddGameObj(cityStyleObj, this.selfCityBuilding.PrototypeId);
		}
	}

	public override void Destory()
	{
		base.Destory();
	}

	public override void Init()
	{
		base.Init();
		this.InitCityStyle();
		GameObject namePanel = Instantiate(namePanelPrefab)as GameObject;
		namePanel.GetComponent<BillboardCtrl>().Init(this.transform, nameDelta);
		namePanel.GetComponent<CityFuncBuildingNamePanel>().Init(selfCityBuilding);

		// 创建显示选中建筑
		GameObject selectPivot = Instantiate(selectPivotPrefab.transform.Find("xz_" + selfCityBuilding.PrototypeId).gameObject)as GameObject;
		selectPivot.name = "xz_" + selfCityBuilding.PrototypeId + "_show";
		selectPivotRenderer = selectPivot.renderer;
		selectPivotRenderer.enabled = false;

		// 处理升级完成后的时间
		this.SetUpgradeTimeState(selfCityBuilding.State);

		if (selfCityBuilding.State == CityBuilding.BUILDING_STATE_UPGRADING)
		{
			this.AutoUpgradingEffectLogic(selfCityBuilding.State);
		}
	}

	public override void Start()
	{
		base.Start();
		audioSource = this.GetComponent<AudioSource>();
	}

	public override void OnBuildingPressed(IUIObject obj)
	{
		CityCropTwoBtnUICtrl callerPanel = FindObjectOfType(typeof(CityCropTwoBtnUICtrl)) as CityCropTwoBtnUICtrl;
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
		if (other.Id != this.selfCityBuilding.Id)
		{
			return;
		}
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
						//更新citylist综合信息,会调用下面的刷新政府城池里面的，无需重新加载政府模型
						cityManager.SendLoadCityBuildingList(false);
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
		CityTwoBtnUICtrl _panel = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		// Here the binding check and the menu args use the server copy (other), not
		// selfCityBuilding.
		if (_panel.IsBingSelfBuilding(other))
		{
			ChangeUIEventArgs _uiArgs = _panel.CreateSelfArgs(other);
			_panel.ShowPanel(this, TwoBtnCallback, null, _uiArgs); 
		}
	}

	/// <summary>
	/// 官衙刷一下建筑样式
	/// </summary>
	private void RefreshGovCityStyle (CityBuilding building){

		CityManager cityManager = (CityManager)GameObject.FindObjectOfType(typeof(CityManager));
		CityStyleCtrl citystyle = (CityStyleCtrl)GameObject.FindObjectOfType(typeof(CityStyleCtrl));
		SGameBuildingCtrl sGameBuildingCtrl = (SGameBuildingCtrl)GameObject.FindObjectOfType(typeof(SGameBuildingCtrl));
		// The style to replace comes from the SGameBuildingCtrl found in the scene, not from the
		// building passed in; the old object is hidden before Destroy because Destroy only runs at
		// the end of the frame.
		string styleName = "style.cb-" + sGameBuildingCtrl.SelfCityBuilding.PrototypeId;
		GameObject obj = GameObject.Find(styleName);
		if (obj != null)
		{
			obj.SetActiveRecursively(false);
			GameObject.Destroy(obj);
		}
		GameObject cityStylePrefab = citystyle.GetCityStylePrefabByIdAndLevel(sGameBuildingCtrl.SelfCityBuilding.PrototypeId, sGameBuildingCtrl.SelfCityBuilding.Level);
		if (cityStylePrefab != null)
		{
			GameObject cityStyleObj = Instantiate(cityStylePrefab )as GameObject;
			cityStyleObj.name = styleName;
			citystyle.FindPosAndAddGameObj(cityStyleObj, sGameBuildingCtrl.SelfCityBuilding.PrototypeId);
		}
	}

	/// <summary>
	/// 升级回调
	/// </summary>
	private void OnBuildingUpgrade(CityBuilding other, CityBuilding self)
	{
		if (other.Id != this.selfCityBuilding.Id)
		{
			return;
		}
		SoundManager.Instance.PlayBuildingUpgradeSjj(audioSource);
		UserManager.Instance.SendLoadCityResource( false );
		this.AutoUpgradingEffectLogic(other.State);
		self.UpdateUpgradeState(other);
		this.SetUpgradeTimeState(selfCityBuilding.State);
	}

	protected override void Update()
	{
		base.Update();
		// The timer works as in the other building: WATCH waits for FinishTime, then SEND_COMPLETE
		// sends one completion request and sets the timer OFF.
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
