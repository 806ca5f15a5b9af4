/*
 * Controller for the wall building: after the base loads its CityBuilding, Init creates its style,
 * name billboard and selection marker and sets the upgrade timer state. A press opens the
 * two-button panel, whose callback requests upgrade info, opens a speed-up panel or opens the wall
 * manager. The upgrade-info reply opens the upgrade panel, and its confirm sends the upgrade
 * request. CityManager events then update the building data, the upgrading effect and
 * upgradeTimeState, and Update polls the finish time to request completion once.
 */
using UnityEngine;
using LitJson;

public class WallBuildingCtrl : AbstractCityBuildingCtrl {
	public GameObject namePanelPrefab;
	public Vector3 nameDelta;
	public GameObject upgradingEffectPrefab;
	
	/// <summary>
	/// Holds one upgrading effect; AutoUpgradingEffectLogic creates it for the upgrade state and
	/// destroys it for any other.
	/// </summary>
	private GameObject upgradingEffect;
	
	private AudioSource audioSource;
	//--------------------
	public GameObject selectPivotPrefab; //选中特效模型的预设
	//------------------------
	
	//--------------callback--------
	public void TwoBtnCallback (int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
		// Both out flags start false, so unlisted commands such as 4 leave the panel open.
		closePanel = destoryCallBack = false;
		WallManagerCtrl au = ResourceLoader.Instance.GetObjectOf<WallManagerCtrl>();
		switch (callBackCMD) {
		case 3:
			closePanel = destoryCallBack = true;
			break;
		case 4:
			break;
		case 2:
			au.OpenSelf(0);
			closePanel = destoryCallBack = true;
			break;
		case 1://升级按钮点击
			// Command 1 depends on state: a normal building requests upgrade info, which returns
			// through OnBuildingUpgradeInfo, and an upgrading one opens the speed-up panel; either
			// way the panel closes.
			switch(selfCityBuilding.State) {
			case Const.FUNCTION_BUILDING_NORMAL_STATE:
				cityManager.SendLoadCityUpgradeInfo(selfCityBuilding.Id);
				break;
			case Const.FUNCTION_BUILDING_UPGRADE_STATE:
				ChangeUIEventArgs speedUpArgs = SpeedUpPanelCtrl.CreateArgs(1, selfCityBuilding.Id);
				SpeedUpPanelCtrl sCtrl = ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>();
				sCtrl.OpenSelf(this, SpeedUpCallback, new ChangeUIEventArgs(), speedUpArgs);
				break;
			}
			
			closePanel = destoryCallBack = true;
			break;
		}
	}
	
	public void SpeedUpCallback (int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
		closePanel = destoryCallBack = false;
		switch (callBackCMD) {
		case 5:
			// Command 5 requests completion directly, the same request Update sends once the
			// finish time passes.
			UserManager.Instance.SendLoadCityResource(false);
			cityManager.SendLoadBuildingComplete(selfCityBuilding.Id);
			if (cityManager.CityBuildListPanelCtrl != null) {
				cityManager.CityBuildListPanelCtrl.SpeedUpCall();
			}
			closePanel = destoryCallBack = true;
			break;
		case 6:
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
	
	//--------
	private void OnBuildingUpgradeInfo(BuildingUpgradeInfo upgradeInfo) {
		// Every controller gets this event; only a reply whose Cbid matches this building opens
		// the upgrade panel.
		if(selfCityBuilding.Id != upgradeInfo.CurData.Cbid)
			return;
		
		CityUpgradePanelCtrl upgradePanel = ResourceLoader.Instance.GetObjectOf<CityUpgradePanelCtrl>();
		upgradePanel.ShowPanel(this, OnUpgradeCallBack, null, upgradeInfo);
	}
	
	private void OnUpgradeCallBack (int callBackCMD, object sender, ChangeUIEventArgs args, 
	out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {

		CityTwoBtnUICtrl twoBtnUICtrl = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		closePanel = destoryCallBack = false;
		switch(callBackCMD) {
		case 3:
			closePanel = destoryCallBack = true;
			break;
		case 1:
			
			// Command 1 hides the two-button panel but leaves the upgrade panel open.
			twoBtnUICtrl.HidePanel();
			break;
		case 2:
			// Command 2 confirms the upgrade with the player's CityId and then closes the panel.
			cityManager.SendLoadUpgradeBuilding(selfCityBuilding.Id, UserManager.Instance.playerInfo.CityId, false);
			closePanel = destoryCallBack = true;
			break;
		}
	}
	//--------
	private void AutoUpgradingEffectLogic (int uState) {
		// The upgrade state spawns the effect under pos_<PrototypeId>; any other state destroys
		// the effect created earlier.
		if(uState == Const.FUNCTION_BUILDING_UPGRADE_STATE) {

			CityStyleCtrl cityStyleCtrl = FindObjectOfType(typeof(CityStyleCtrl)) as CityStyleCtrl;
			upgradingEffect = Instantiate(upgradingEffectPrefab) as GameObject;
			
			upgradingEffect.SetActiveRecursively(true);
			Transform posPivots = GameObject.Find("pos").transform;
			Transform posPivot = posPivots.FindChild("pos_" + selfCityBuilding.PrototypeId);
			Util.AppendTransformToTransform(upgradingEffect.transform, posPivot);
		}else {
			Destroy(upgradingEffect);
		}
	}

	//--------
	
	//--------生命周期
	public override void Awake() {
		// base.Awake must run first because it assigns the cityManager used by these
		// subscriptions.
		base.Awake();
		
		//--
		cityManager.OnBuildingUpgradeFunction += OnBuildingUpgrade;
		cityManager.OnLoadBuildingUpgradeInfo += OnBuildingUpgradeInfo;
		
		cityManager.OnBuildingStateUp += OnCompleteBuilding;
	}
	
	public override void Destory() {
		base.Destory();
	}
		
	public override void Init() {
		base.Init();
		
		//-------------
		InitCityStyle();
		
		//-----------初始化城市名称
		GameObject nameObj = Instantiate(namePanelPrefab) as GameObject;
		// The name billboard follows this transform, offset by nameDelta.
		nameObj.GetComponent<BillboardCtrl>().Init (transform, nameDelta);
		nameObj.GetComponent<CityFuncBuildingNamePanel>().Init(selfCityBuilding);
		
		//------------选中状态
		GameObject instanceSelectPivotPrefab = Instantiate(selectPivotPrefab.transform.Find("xz_" + selfCityBuilding.PrototypeId).gameObject) as GameObject;
		instanceSelectPivotPrefab.name = "xz_" + selfCityBuilding.PrototypeId + "_show";
		selectPivotRenderer = instanceSelectPivotPrefab.renderer;
		selectPivotRenderer.enabled = false;
		
		//刷新状态
		SetUpgradeTimeState(selfCityBuilding.State);		
		
		// Only a building that is upgrading at load gets the effect; the time state set just above
		// makes Update start polling FinishTime.
		if(selfCityBuilding.State == Const.FUNCTION_BUILDING_UPGRADE_STATE) {
			AutoUpgradingEffectLogic(selfCityBuilding.State);
		}
	}
	
	public override void Start() {
		//------------音频
		base.Start();
		audioSource = GetComponent<AudioSource>();
	}
	

	public override void OnBuildingPressed (IUIObject obj) {
		CityCropTwoBtnUICtrl cropTwoBtnUICtrl = (FindObjectOfType(typeof(CityCropTwoBtnUICtrl))) as CityCropTwoBtnUICtrl;
		if(cropTwoBtnUICtrl != null && cropTwoBtnUICtrl.IsShowing) {
			return;
		}
		StartCoroutine(HighlightBuilding());
		SoundManager.Instance.PlayBuildingClick(audioSource, selfCityBuilding.PrototypeId);
		
		CityTwoBtnUICtrl twoBtnUICtrl = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		// The args built from this building bind the shared panel to it, and OnCompleteBuilding
		// checks that binding to refresh the panel.
		ChangeUIEventArgs attr = twoBtnUICtrl.CreateSelfArgs(selfCityBuilding);
		twoBtnUICtrl.ShowPanel(this, TwoBtnCallback, null, attr);
	}
	
	private void OnCompleteBuilding (CityBuilding other, CityBuilding self) {
		
		if(other.Id != selfCityBuilding.Id)
			return;
		// Branches on self.State first and other.State second; in each handled pair,
		// selfCityBuilding is updated from other before the effect, style and timer state are
		// adjusted.
		switch(self.State) {
		case Const.FUNCTION_BUILDING_UPGRADE_STATE:
			switch(other.State) {
			case Const.FUNCTION_BUILDING_UPGRADE_STATE:
				selfCityBuilding.UpdateUpgradeState(other);
				upgradeTimeState = UpgradeState.IN_CHANGE_STATE;
				break;
			case Const.FUNCTION_BUILDING_NORMAL_STATE:
				selfCityBuilding.UpdateUpgradeState(other);
				AutoUpgradingEffectLogic(selfCityBuilding.State);
				cityManager.RefreshCityStyleByUpgrade(selfCityBuilding);
				// The completion burst is moved by (0, -20, -3) in its own space from the building
				// pivot.
				OpenUpgradeEffect(new Vector3(0, -20, -3), audioSource);
				upgradeTimeState = UpgradeState.NORMAL_WAIT_STATE;
				break;
			}
			break;
		case Const.FUNCTION_BUILDING_NORMAL_STATE:
			switch(other.State) {
			case Const.FUNCTION_BUILDING_UPGRADE_STATE://升级完成后的副作用
				selfCityBuilding.UpdateUpgradeState(other);
				AutoUpgradingEffectLogic(selfCityBuilding.State);
				cityManager.RefreshCityStyleByUpgrade(selfCityBuilding);
				// NEED_LOAD_COMPLETE_BUILDING makes the next Update send the completion request
				// once.
				upgradeTimeState = UpgradeState.NEED_LOAD_COMPLETE_BUILDING;
				break;
			case Const.FUNCTION_BUILDING_NORMAL_STATE://点击火箭车完成
				selfCityBuilding.UpdateUpgradeState(other);
				upgradeTimeState = UpgradeState.NORMAL_WAIT_STATE;
				break;
			}
			break;
		case Const.FUNCTION_BUILDING_DESTORY_STATE:
			//building does not be destoried
			break;
		case Const.FUNCTION_BUILDING_UNLOCK_STATE:
			
			break;
		}
		
		//当弹出按钮面板时
		CityTwoBtnUICtrl twoBtnUICtrl = ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		if(twoBtnUICtrl.IsBingSelfBuilding(selfCityBuilding)) {
			ChangeUIEventArgs attr = twoBtnUICtrl.CreateSelfArgs(selfCityBuilding);
			twoBtnUICtrl.ShowPanel(this, TwoBtnCallback, null, attr);
		}
	}

	private void OnBuildingUpgrade (CityBuilding other, CityBuilding self) {
		if(other.Id != selfCityBuilding.Id)
			return;
			
		SoundManager.Instance.PlayBuildingUpgradeSjj(audioSource);
		
		UserManager.Instance.SendLoadCityResource(false);
		// The effect follows the incoming state: an upgrade spawns it and any other state removes
		// it.
		AutoUpgradingEffectLogic(other.State);
		self.UpdateUpgradeState(other);
		SetUpgradeTimeState(selfCityBuilding.State);
	}
	
	//-------functions
	protected override void Update() {
		base.Update();
		
		switch(upgradeTimeState) {
		case UpgradeState.BUILDING_WAIT_LOAD:
		case UpgradeState.NORMAL_WAIT_STATE:
			//Do Nothing by state
			break;
		case UpgradeState.IN_CHANGE_STATE:
			long millions;
			// When QuickJudgeTimeState returns false for FinishTime, the state moves to
			// NEED_LOAD_COMPLETE_BUILDING and the request is sent on the next frame.
			bool isNormal = Util.QuickJudgeTimeState(selfCityBuilding.FinishTime, out millions);
			if(!isNormal) {
				upgradeTimeState = UpgradeState.NEED_LOAD_COMPLETE_BUILDING;
			}
			break;
		case UpgradeState.NEED_LOAD_COMPLETE_BUILDING:
			//加载升级完成请求
			cityManager.SendLoadBuildingComplete(selfCityBuilding.Id);
			upgradeTimeState = UpgradeState.NORMAL_WAIT_STATE;
			break;
		}
		
	}
}
