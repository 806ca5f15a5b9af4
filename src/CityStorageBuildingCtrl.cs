/*
 * Drives a storage building in the city view. A click opens the two-button panel, and
 * TwoBtnCallback handles its buttons: the left one opens the storage manager, and the right one
 * requests upgrade info when the building is built or opens the speed-up panel while it is
 * upgrading. Upgrade info opens the upgrade panel, whose upgrade command sends the upgrade
 * request. Manager events update selfCityBuilding, the upgrading effect and upgradeTimeState.
 * Update then turns upgradeTimeState into a single completion request once the finish time has
 * passed.
 */
using UnityEngine;


using SelveLix;

public class CityStorageBuildingCtrl : AbstractCityBuildingCtrl {

	#region consts
	#endregion

	#region properties
	public GameObject namePanelPrefab;
	public Vector3 nameDelta;
	public GameObject upgradingEffectPrefab;
	private GameObject upgradingEffect;
	private NetClient client;
	private AudioSource audioSource;
    public GameObject selectPivotPrefab;
	#endregion

	#region callback methods
	/// <summary>
	/// 详细信息，拆除，更新 界面回调
	/// </summary>
	/// <param name="callBackCMD"></param>
	/// <param name="sender"></param>
	/// <param name="args"></param>
	/// <param name="destoryCallBack"></param>
	/// <param name="attr"></param>
	public void TwoBtnCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
		// Both flags default to false, so a command with no case leaves the panel open and keeps
		// this callback.
		closePanel = destoryCallBack = false;
		CityStorageManagerCtrl cityHospManagerCtrl = ResourceLoader.Instance.GetObjectOf<CityStorageManagerCtrl>();
		switch(callBackCMD) {
			// close
			case CityTwoBtnUICtrl.BTN_CMD_CANCEL:
				closePanel = destoryCallBack = true;
				break;
			// bring in
			case CityTwoBtnUICtrl.BTN_CMD_COMPLETE_BRING_IN:
				break;
			// detail function
			case CityTwoBtnUICtrl.BTN_CMD_LEFT_PRESSED:
				// The left button opens the storage manager and closes this panel.
				cityHospManagerCtrl.OpenSelf(0);
				closePanel = destoryCallBack = true;
				break;
			// un/lock building
			case CityTwoBtnUICtrl.BTN_CMD_RIGHT_PRESSED:
                // A built building requests upgrade info. An upgrading one opens the speed-up
                // panel with SpeedUpCallback. In any state the two-button panel closes afterward.
                switch(selfCityBuilding.State) {
                    #region[state==1]
                    case Const.BUILDING_STATE_COMPLETE:
                        cityManager.SendLoadCityUpgradeInfo(selfCityBuilding.Id);
                        break;
                    #endregion
					#region[state==2]
					case Const.BUILDING_STATE_UPGRADING:
						ChangeUIEventArgs args1 = SpeedUpPanelCtrl.CreateArgs(SpeedUpPanelCtrl.SPEEDUP_BUILDING, selfCityBuilding.Id);
						SpeedUpPanelCtrl buildingSpeedUpPanelCtrl = ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>();
						buildingSpeedUpPanelCtrl.OpenSelf(this, SpeedUpCallback, new ChangeUIEventArgs(), args1);
						break;
					#endregion
                }
                closePanel = destoryCallBack = true;
				break;
		}
	}
	
	public void SpeedUpCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
		closePanel = destoryCallBack = false;
		switch(callBackCMD) {
			case 5:
                // Command 5 reloads city resources, requests completion for this building,
                // notifies the build list panel when present and closes. Command 8 only closes.
                // The other listed commands leave the panel open.
                UserManager.Instance.SendLoadCityResource(false);
				cityManager.SendLoadBuildingComplete(selfCityBuilding.Id);
                if(cityManager.CityBuildListPanelCtrl != null) {
                    cityManager.CityBuildListPanelCtrl.SpeedUpCall();
                }
                closePanel = destoryCallBack = true;
				break;
			case 6:
				break;
			case 8:
                closePanel = destoryCallBack = true;
				break;
			case 7:
				break;
			case 1:
			case 2:
			case 3:
			case 4:
				break;
		}
	}
	
	private void OnBuildingUpgradeInfo( BuildingUpgradeInfo upgradeInfo) {
		// Upgrade info arrives for any building; only the one whose Cbid matches this building
		// opens the upgrade panel.
		if(selfCityBuilding.Id != upgradeInfo.CurData.Cbid) {
			return;
		}
		
		CityUpgradePanelCtrl upgradePanelCtrl = ResourceLoader.Instance.GetObjectOf<CityUpgradePanelCtrl>();
		upgradePanelCtrl.ShowPanel(this, OnUpgradeCallBack, null, upgradeInfo);
	}
	
	/// <summary>
	///	升级信息的回调，返回按钮或点击空白处关闭，取消则关闭二级菜单，升级则重新加载
	/// </summary>
	/// <param name="callBackCMD"></param>
	/// <param name="sender"></param>
	/// <param name="arg"></param>
	/// <param name="destoryCallBack"></param>
	/// <param name="attr"></param>
	private void OnUpgradeCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
		CityTwoBtnUICtrl doubleBtnPanel = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		closePanel = destoryCallBack = false;
		switch(callBackCMD) {
			case CityUpgradePanelCtrl.BTN_CMD_CANCEL:
				closePanel = destoryCallBack = true;
				break;
			case CityUpgradePanelCtrl.BTN_CMD_START_SHOW:
				// START_SHOW hides the two-button panel so the upgrade panel stands alone. Cancel
				// and upgrade close the upgrade panel.
				doubleBtnPanel.HidePanel();
				break;
			case CityUpgradePanelCtrl.BTN_CMD_UPGRADE:
				cityManager.SendLoadUpgradeBuilding(selfCityBuilding.Id, UserManager.Instance.playerInfo.CityId, false);
				closePanel = destoryCallBack = true;
				break;
		}
	}
	#endregion

	#region methods
	#region life circle
	public override void Awake() {
		base.Awake();
		// These manager events carry a building, and each handler ignores any event whose building
		// id differs from selfCityBuilding's.
		cityManager.OnBuildingUpgradeFunction += OnBuildingUpgrade;
		cityManager.OnLoadBuildingUpgradeInfo += OnBuildingUpgradeInfo;
		cityManager.OnBuildingStateUp += OnCompleteBuilding;
	}

	public override void Destory() {
		base.Destory();
	}

	public override void Init() {
		base.Init();
		//style
		InitCityStyle();

		//left name

		GameObject obj=Instantiate(namePanelPrefab) as GameObject;
		obj.GetComponent<BillboardCtrl>().Init(transform, nameDelta);
		obj.GetComponent<CityFuncBuildingNamePanel>().Init(selfCityBuilding);

        //pivot light
        GameObject pivotLight = Instantiate(selectPivotPrefab.transform.FindChild("xz_" + selfCityBuilding.PrototypeId).gameObject) as GameObject;
        pivotLight.name = "xz_" + selfCityBuilding.PrototypeId + "_show";
        selectPivotRenderer = pivotLight.renderer ;
        selectPivotRenderer.enabled = false;
		// The timer state follows the loaded state. A building that is already upgrading at Init
		// gets its effect immediately.
		SetUpgradeTimeState(selfCityBuilding.State);
		if(selfCityBuilding.State == Const.BUILDING_STATE_UPGRADING) {
			AutoUpgradingEffectLogic(selfCityBuilding.State);
		}
	}
	public override void Start() {
		base.Start();
		client = SelveLixManager.Instance.Client;
        audioSource = GetComponent<AudioSource>();
	}
	#endregion
	#region inner
	/// <summary>
	/// 升级特效控制
	/// </summary>
	/// <param name="uState"></param>
	private void AutoUpgradingEffectLogic(int uState) {
		// Each call with the upgrading state instantiates a new effect and parents it under "pos_"
		// plus the prototype id. Any other state destroys the stored effect.
		if(uState == Const.BUILDING_STATE_UPGRADING) {
			// upgrading effect
			CityStyleCtrl csCtrl = FindObjectOfType(typeof(CityStyleCtrl)) as CityStyleCtrl;
			upgradingEffect = Instantiate(upgradingEffectPrefab) as GameObject;
			upgradingEffect.SetActiveRecursively(true);
            Transform posParent = GameObject.Find("pos").transform;
            Transform posTransform = posParent.FindChild("pos_" + selfCityBuilding.PrototypeId);
			Util.AppendTransformToTransform(upgradingEffect.transform, posTransform);
		} else {
			Destroy(upgradingEffect);
		}
	}

	public override void OnBuildingPressed(IUIObject obj) {
		CityCropTwoBtnUICtrl doubleCropImageButton = FindObjectOfType(typeof(CityCropTwoBtnUICtrl)) as CityCropTwoBtnUICtrl;
		// Clicks are ignored while the crop two-button panel is showing.
		if(doubleCropImageButton != null && doubleCropImageButton.IsShowing) { //出现区域按钮时，建筑点击无效

			return;
		}
		StartCoroutine(HighlightBuilding());
        SoundManager.Instance.PlayBuildingClick(audioSource, selfCityBuilding.PrototypeId);
		CityTwoBtnUICtrl panelCtrl = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		ChangeUIEventArgs args = panelCtrl.CreateSelfArgs(selfCityBuilding);
		panelCtrl.ShowPanel(this, TwoBtnCallback, null, args);
	}

	/// <summary>
	/// 点击升级
	/// </summary>
	/// <param name="other"></param>
	private void OnCompleteBuilding(CityBuilding other, CityBuilding self) {
		//使用消息中的Building数据为判断依据
		if(other.Id != selfCityBuilding.Id) {
			return;
		}

		// The outcome depends on the pair (self.State, other.State). Upgrading→upgrading copies
		// the data and sets JUDGE so Update rechecks the finish time. Upgrading→complete removes
		// the effect, refreshes the city style, plays the upgrade effect and stops the timer.
		// Complete→upgrading adds the effect, refreshes the style and sets END so the next Update
		// requests completion. Complete→complete only copies data.
		switch(self.State) {
			case Const.BUILDING_STATE_UPGRADING:
				switch(other.State) {
					case Const.BUILDING_STATE_UPGRADING:
						/// 条件
						selfCityBuilding.UpdateUpgradeState(other);
						upgradeTimeState = Const.TIME_STATE_JUDGE;
					break;
					case Const.BUILDING_STATE_COMPLETE:
						selfCityBuilding.UpdateUpgradeState(other);
						AutoUpgradingEffectLogic(selfCityBuilding.State);
						cityManager.RefreshCityStyleByUpgrade(selfCityBuilding);
						OpenUpgradeEffect(Vector3.zero, audioSource);
						upgradeTimeState = Const.TIME_STATE_NULL;
						break;
				}
				break;
			case Const.BUILDING_STATE_COMPLETE:
				switch(other.State) {
					case Const.BUILDING_STATE_UPGRADING:
						selfCityBuilding.UpdateUpgradeState(other);
						AutoUpgradingEffectLogic(selfCityBuilding.State);
						cityManager.RefreshCityStyleByUpgrade(selfCityBuilding);
						upgradeTimeState = Const.TIME_STATE_END;
						break;
					case Const.BUILDING_STATE_COMPLETE:
						selfCityBuilding.UpdateUpgradeState(other);
						
						break;
				}
				break;
			case Const.BUILDING_STATE_UNLOCKING:
			case Const.BUILDING_STATE_LOCK:
				
				break;
		}
		CityTwoBtnUICtrl doubleCropImageButton = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		// If the two-button panel is showing this building, it is reloaded so its buttons and
		// countdown match the new state.
		if(doubleCropImageButton.IsBingSelfBuilding(selfCityBuilding)) {
			ChangeUIEventArgs args = doubleCropImageButton.CreateSelfArgs(selfCityBuilding);
			doubleCropImageButton.ShowPanel(this, TwoBtnCallback, null, args);
		}
	}

	/// <summary>
	/// 建筑升级
	/// </summary>
	/// <param name="other"></param>
	private void OnBuildingUpgrade(CityBuilding other, CityBuilding self) {
		//使用消息中的Building数据为判断依据
		if(other.Id != selfCityBuilding.Id) {
			return;
		}
        SoundManager.Instance.PlayBuildingUpgradeSjj(audioSource);
        //这里需要重新读取下最新的城市数据
        UserManager.Instance.SendLoadCityResource(false);
		// The effect follows the incoming state before the data is applied, and the timer state is
		// then set from selfCityBuilding.
		AutoUpgradingEffectLogic(other.State);
		self.UpdateUpgradeState(other);
		SetUpgradeTimeState(selfCityBuilding.State);
	}

	/// <summary>
	/// 升级时间计算
	/// </summary>
	protected override void Update() {
		base.Update();
		// Each frame, JUDGE polls the finish time and moves to END once the upgrade is over. END
		// sends one completion request and moves to NULL so the request is not repeated. INVALID
		// and states without a case do nothing.
		switch(upgradeTimeState) {
			case Const.TIME_STATE_INVALID:
				break;
			case Const.TIME_STATE_JUDGE:
				long timeShard;
				bool upgrading = Util.QuickJudgeTimeState(selfCityBuilding.FinishTime, out timeShard);
				//做判断开关
				if(!upgrading) {
					//升级结束
					upgradeTimeState = Const.TIME_STATE_END;
				}
				break;
			case Const.TIME_STATE_END:
				// load complete building information
				cityManager.SendLoadBuildingComplete(selfCityBuilding.Id);
				upgradeTimeState = Const.TIME_STATE_NULL;
				break;
		}
	}
	#endregion
	#endregion
}
