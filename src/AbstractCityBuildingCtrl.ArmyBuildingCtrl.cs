/*
 * Controls one army building in the city scene. Init builds a floating name panel and a hidden
 * selection highlight. A press opens a two-button panel whose callback opens the army manager,
 * asks the server for upgrade info, or opens the speed-up panel. CityManager events drive the
 * rest: upgrade info for this building opens the upgrade panel, and state changes update
 * selfCityBuilding, swap the upgrade effect and set upgradeTimeState. Update polls the finish time
 * while the building is upgrading, and on expiry sends one completion request. All three event
 * handlers ignore events for other building Ids.
 */
using SelveLix.Data;
using UnityEngine;
public class ArmyBuildingCtrl :AbstractCityBuildingCtrl {
	public GameObject namePanelPrefab;
	public Vector3 nameDelta;

	public GameObject upgradingEffectPrefab;//游戏中升级特效 upgrade effect
	/// <summary>
	/// Holds the effect instance that AutoUpgradingEffectLogic spawns in the UPGRADING state and
	/// destroys in any other state.
	/// </summary>
	private GameObject upgradingEffect;

	private AudioSource audioSource;
	public GameObject selectPivotPrefab;
	//特效还要新建个物体
	public void TwoBtnCallback(int callBackCMD,object sender,ChangeUIEventArgs args,out bool destoryCallBack,out bool closePanel,ChangeUIEventArgs attr){
		// Out parameters must be set on every path, so both default to false: keep the callback
		// and leave the panel open.
		destoryCallBack=closePanel=false;
		ArmyManagerCtrl amc=ResourceLoader.Instance.GetObjectOf<ArmyManagerCtrl>();
		// Command codes: 3 closes, 2 (left button) opens the army manager, 1 (right button)
		// depends on the building state, and 4 does nothing.
		switch(callBackCMD){
		case 3://关闭面板
			destoryCallBack=closePanel=true;
			break;
		case 4:
			break;
		case 2://左键被点击
			amc.OpenSelf();//招募
			destoryCallBack=closePanel=true;
			break;
		case 1://右键被点击
			// PROTECTED asks the server for upgrade info, whose reply arrives in
			// OnBuildingUpgradeInfo. UPGRADING opens the speed-up panel with SpeedUpCallback. Any
			// other state only closes this panel.
			switch(this.selfCityBuilding.State){
			case TargetState.PROTECTED:
				cityManager.SendLoadCityUpgradeInfo(this.selfCityBuilding.Id);
				break;
			case TargetState.UPGRADING:
				ChangeUIEventArgs args1=SpeedUpPanelCtrl.CreateArgs(1,this.selfCityBuilding.Id);
				SpeedUpPanelCtrl speedUpPnlCtrl=ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>();
				speedUpPnlCtrl.OpenSelf(this,SpeedUpCallback,new ChangeUIEventArgs(),args1);
				break;
			}
			destoryCallBack=closePanel=true;
			break;
		}

	}
	/// <summary>
	/// Command 5 refreshes resources, asks the server to finish this building and resets the
	/// build-list timers, then closes. Command 8 closes without any request. Every other code
	/// leaves the panel open with its callback kept.
	/// </summary>
	public void SpeedUpCallback(int callBackCMD,object sender,ChangeUIEventArgs args,out bool destoryCallBack,out bool closePanel,ChangeUIEventArgs attr){
		destoryCallBack=closePanel=false;
		switch(callBackCMD){
		case 5:
			UserManager.Instance.SendLoadCityResource(false);
			this.cityManager.SendLoadBuildingComplete(this.selfCityBuilding.Id); // 跟服务器通信
			if(this.cityManager.CityBuildListPanelCtrl!=null){//reset the times
				this.cityManager.CityBuildListPanelCtrl.SpeedUpCall();
			}
			destoryCallBack=closePanel=true;
			break;
		case 6:
			break;
		case 8:
			destoryCallBack=closePanel=true;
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
	//关于特效
	// Effects logic
	private void AutoUpgradingEffectLogic(int uState) // state
	{
		// The effect is parented to the child "pos_<PrototypeId>" under the scene object "pos";
		// for example, PrototypeId 3 uses "pos_3". Each UPGRADING call creates a new instance and
		// overwrites the field.
		if (uState == TargetState.UPGRADING) // upgrading
		{
			CityStyleCtrl styleCtrl = FindObjectOfType(typeof(CityStyleCtrl)) as CityStyleCtrl;
			upgradingEffect = Instantiate(upgradingEffectPrefab) as GameObject;
			upgradingEffect.SetActiveRecursively(true);
			Transform container = GameObject.Find("pos").transform;
			Transform posTransform=container.FindChild("pos_" +
			                                           selfCityBuilding.PrototypeId);
			Util.AppendTransformToTransform(upgradingEffect.transform,posTransform);//类似 以posTransform为参照进行rotate location.

			
		} else {
			Destroy(upgradingEffect);
		}
	}

	public override void Awake ()
	{
		base.Awake ();
		// Each instance subscribes to all three events. The handlers compare building Ids so that
		// a building reacts only to its own events.
		cityManager.OnBuildingUpgradeFunction+=OnBuildingUpgrade;
		cityManager.OnLoadBuildingUpgradeInfo+=OnBuildingUpgradeInfo;
		cityManager.OnBuildingStateUp+=OnCompleteBuilding;
	}
	public override void Init ()
	{
		base.Init ();
		InitCityStyle();
		GameObject go=Instantiate(namePanelPrefab)as GameObject;
		BillboardCtrl billboardCtrl=go.GetComponent<BillboardCtrl>();
		billboardCtrl.Init(this.transform,nameDelta);

		CityFuncBuildingNamePanel namePanel=go.GetComponent<CityFuncBuildingNamePanel>();
		namePanel.Init(selfCityBuilding);

		//显示选择层
		GameObject goSelectObj=Instantiate(   selectPivotPrefab.transform.Find("xz_"+selfCityBuilding.PrototypeId ).gameObject )  as GameObject;
		goSelectObj.name="xz_"+selfCityBuilding.PrototypeId+"_show";
		selectPivotRenderer=goSelectObj.renderer;
		selectPivotRenderer.enabled=false;
		// The timer state is set from the loaded building state before Update starts polling. An
		// effect is spawned only if the building is already upgrading when Init runs.
		SetUpgradeTimeState(selfCityBuilding.State);
		if(selfCityBuilding.State == TargetState.UPGRADING )//state
		{
			AutoUpgradingEffectLogic(selfCityBuilding.State);
		}
	}
	
	public override void Destory ()
	{
		base.Destory ();
	}

	public override void Start()
	{
		base.Start();
		audioSource=this.GetComponent<AudioSource>();
	}

	public override  void OnBuildingPressed(IUIObject obj)
	{//左侧选择框中
		CityCropTwoBtnUICtrl ctpt=FindObjectOfType(typeof(CityCropTwoBtnUICtrl))as CityCropTwoBtnUICtrl;
		
		// Presses are ignored while the crop two-button panel is showing, so that both panels
		// never open together.
		if(ctpt != null && ctpt.IsShowing){  // processing
			return;
		}
		StartCoroutine(HighlightBuilding());
		SoundManager.Instance.PlayBuildingClick(this.audioSource, selfCityBuilding.PrototypeId);
		CityTwoBtnUICtrl tbc=ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		ChangeUIEventArgs args=tbc.CreateSelfArgs(this.selfCityBuilding);
		tbc.ShowPanel(this,TwoBtnCallback,null,args);
	}


	private void OnBuildingUpgradeInfo(BuildingUpgradeInfo upgradeInfo){
		// Upgrade info is broadcast for every building; only a matching Cbid opens this building's
		// upgrade panel.
		if(selfCityBuilding.Id != upgradeInfo.CurData.Cbid){
			return;
		}
		CityUpgradePanelCtrl cupc=ResourceLoader.Instance.GetObjectOf<CityUpgradePanelCtrl>();
		cupc.ShowPanel(this,OnUpgradeCallBack,null,upgradeInfo);//env data
	}
	
	private void OnUpgradeCallBack(int callBackCMD,object sender,ChangeUIEventArgs args,out bool destoryCallBack,out bool closePanel,ChangeUIEventArgs attr){
		// CityTwoBtnUICtrl: corp in the left&right panel, including 最左侧的槽。
		CityTwoBtnUICtrl cttBtn=ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		destoryCallBack=closePanel=false;
		// Code 3 closes. Code 1 (cancel) hides the two-button panel but keeps the upgrade panel
		// and its callback. Code 2 sends the upgrade request for the player's city and closes.
		switch(callBackCMD){//callBackCMD from CityUpgradePanelCtrl.cs
		case 3://关闭面板
			destoryCallBack=closePanel=true;
			break;
		case 1://取消
			cttBtn.HidePanel();
			break;
		case 2://建造
			this.cityManager.SendLoadUpgradeBuilding(this.selfCityBuilding.Id,UserManager.Instance.playerInfo.CityId,false);
			destoryCallBack=closePanel=true;
			break;
		}
	}

	private void OnCompleteBuilding(CityBuilding other,CityBuilding self){//回调函数 override
		
		// Events for other buildings are ignored. The outer switch reads the current state (self)
		// and the inner switch reads the incoming state (other).
		if(other.Id != selfCityBuilding.Id){
			return;
		}
		switch(self.State){
		// UPGRADING to UPGRADING only copies data and keeps the timer running. UPGRADING to
		// PROTECTED copies first, so AutoUpgradingEffectLogic sees PROTECTED and destroys the
		// effect, then refreshes the style, plays the finish effect and stops the timer.
		case TargetState.UPGRADING://if(self.Targetbulidingstate is upgrade)
			switch(other.State){
			case TargetState.UPGRADING://old value
				selfCityBuilding.UpdateUpgradeState(other);
				this.upgradeTimeState=global::UpgradeTimeState.UPGRADING;
				break;
			case TargetState.PROTECTED:
				selfCityBuilding.UpdateUpgradeState(other);
				AutoUpgradingEffectLogic(selfCityBuilding.State);
				cityManager.RefreshCityStyleByUpgrade(this.selfCityBuilding);
				OpenUpgradeEffect(Vector3.zero,audioSource);
				this.upgradeTimeState=global::UpgradeTimeState.PROTECTED;
				break;
			}
			break;
		case TargetState.PROTECTED:
			// PROTECTED to UPGRADING spawns the effect and sets CLEAR. The next Update therefore
			// sends one completion request and then moves the timer to PROTECTED.
			switch(other.State){
			case TargetState.UPGRADING:
				selfCityBuilding.UpdateUpgradeState(other);
				AutoUpgradingEffectLogic(selfCityBuilding.State);
				cityManager.RefreshCityStyleByUpgrade(this.selfCityBuilding);
				this.upgradeTimeState=global::UpgradeTimeState.CLEAR;
				break;
			case TargetState.PROTECTED:
				selfCityBuilding.UpdateUpgradeState(other);
				break;
			}
			break;
		}

		//管理弹出框切换光环状态
		CityTwoBtnUICtrl cttBtn=ResourceLoader.Instance.GetObjectOf<CityTwoBtnUICtrl>();
		// If the open two-button panel is bound to this building, it is shown again with fresh
		// args so that its buttons match the new state.
		if(cttBtn.IsBingSelfBuilding(this.selfCityBuilding)){
			ChangeUIEventArgs args=cttBtn.CreateSelfArgs(this.selfCityBuilding);
			cttBtn.ShowPanel(this,TwoBtnCallback,null,args);
		}
	}
	//城建的回调
	private void OnBuildingUpgrade(CityBuilding other, CityBuilding self)
	{
		// Upgrade start: the effect uses other.State directly, so it does not depend on copying
		// the state into self. The timer is then reset from selfCityBuilding.State.
		if (other.Id != selfCityBuilding.Id)
		{
			return;
		}
		SoundManager.Instance.PlayBuildingUpgradeSjj(audioSource);
		UserManager.Instance.SendLoadCityResource(false);
		AutoUpgradingEffectLogic(other.State);
		self.UpdateUpgradeState(other);
		//升级状态初始化，变为开始状态
		this.SetUpgradeTimeState(selfCityBuilding.State );
	}

	protected override void Update()
	{	
		base.Update();
		
		// INIT and PROTECTED stay idle. UPGRADING checks FinishTime every frame and moves to CLEAR
		// once it reports false.
		switch(this.upgradeTimeState){
		case global::UpgradeTimeState.PROTECTED://if its already protected state
		case global::UpgradeTimeState.INIT:
			break;
		case global::UpgradeTimeState.UPGRADING://show upgrading state
			long lastSec;
			bool b=Util.QuickJudgeTimeState(this.selfCityBuilding.FinishTime,out lastSec);
			if(!b){
				this.upgradeTimeState=global::UpgradeTimeState.CLEAR;
			}
			break;
		// CLEAR sends the completion request once and then becomes PROTECTED, so the request is
		// not repeated every frame. The reply comes back through OnBuildingStateUp into
		// OnCompleteBuilding.
		case global::UpgradeTimeState.CLEAR://Time up, ask for state
			cityManager.SendLoadBuildingComplete(this.selfCityBuilding.Id);
			
			this.upgradeTimeState=global::UpgradeTimeState.PROTECTED;
			break;
		}
	}

}
