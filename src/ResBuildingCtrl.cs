using System;
using System.Text;
using System.Collections;
using UnityEngine;

/// <summary>
/// Controller for one resource building in the city scene: keeps its model, its effects and its
/// production timer in step with server replies, and routes taps to the unlock, upgrade, plant,
/// speed-up and harvest flows.
/// </summary>
public class ResBuildingCtrl : AbstractCityBuildingCtrl
{
	public Vector3 vipEffectParticleMover = Vector3.zero;
	public GameObject vipEffectPrefab;
	private GameObject vipEffect;
	
	public GameObject canUpgrdaEffectPrefab;
	private GameObject canUpgradEffect;
	
	public GameObject upgradingEffectPrefab;
	private GameObject upgradingEffect;
	
	public GameObject cropParticlePrefab;
	public Vector3 cropParticleMover = Vector3.zero;
	public GameObject cropResTipPrefab;

	public GameObject timeBarPrefab;
	public Vector3 timerBarDelta = Vector3.zero;
	public GameObject selectPivotPrefab;
	public GameObject namePanelPrefab;
	public Vector3 nameDelta;
	

	private ProducePanelCtrl producePanelCtrl;
	private CropPanelCtrl cropPanelCtrl ;
	private int cropTimerState;
	public ResBuildingCtrl() {}


    public override void Awake(){
		base.Awake();
		
		// Every CityManager event reaches every ResBuildingCtrl, so each handler below returns
		// early unless the event's building id matches this building.
		cityManager.OnBuildingStateUp += OnBuildingFlushState;
		cityManager.OnUseCropProp += OnCropPlanted;
		cityManager.OnCityBuildingCropComplete += OnCityBuildingCropCompleteFunction;
		cityManager.OnCropResource += OnCropGathered;
		cityManager.OnBuildingUpgradeFunction += OnBuildingUpgrade;
		cityManager.OnLoadBuildingUpgradeInfo += OnBuildingUpgradeInfo;
		cityManager.OnBuildingOpen +=OnBuildingUpg;
		cityManager.OnCityCameraComplete += OnCityCameraComplete;
		// The crop selection panel is looked up once here. ResTwoBtnCallback uses it later without
		// a null check, so a CropPanelCtrl must already be in the scene when this runs.
		cropPanelCtrl = FindObjectOfType(typeof(CropPanelCtrl)) as CropPanelCtrl;
		
    }
	
	public override void Destory(){
		base.Destory();
	}

	protected override void InitCityStyle()
	{	
		
		CityStyleCtrl styleCtrl =  FindObjectOfType(typeof(CityStyleCtrl)) as CityStyleCtrl;
		
		GameObject cityBuildingStyle = styleCtrl.GetCityStyleResPrefabByIdAndLevel(SelfCityBuilding.PrototypeId, SelfCityBuilding.Level, SelfCityBuilding.GetResBuildingState());
		if(null != cityBuildingStyle){
			GameObject cityBuildingStyleClone = (GameObject)Instantiate(cityBuildingStyle);
			// The clone name is the key UpdateResState uses with GameObject.Find to locate and
			// replace this style, so the two must build it the same way.
			cityBuildingStyleClone.name = "style.cb-" + SelfCityBuilding.PrototypeId;
			styleCtrl.FindPosAndAddGameObj(cityBuildingStyleClone,SelfCityBuilding.PrototypeId);
		}else{
			Debug.LogWarning("style not found by ResBuilding : " +  SelfCityBuilding.PrototypeId + "/" + SelfCityBuilding.Level);
		}
	}

	void OnCityCameraComplete(object sender, ChangeUIEventArgs args){
		
		// The timer bar is only created once the camera reports true. Until then producePanelCtrl
		// stays null, and UpdateResState skips its timer part.
		if(args.Boolean){
			GameObject clone = (GameObject)Instantiate(timeBarPrefab);
			producePanelCtrl = clone.GetComponent<ProducePanelCtrl>();
			BillboardCtrl billController =((Component) producePanelCtrl).GetComponent<BillboardCtrl>();
			billController.Init(transform,timerBarDelta);
			
			switch(SelfCityBuilding.CropStateData.CropState){
			case CBCropCompleteProto.PRODUCING:{
				// CropFinishTime is converted to double because InitTimer compares it against
				// UserManager.curTime.
				double finishTime = Convert.ToDouble(
					SelfCityBuilding.CropStateData.CropFinishTime
				);
				producePanelCtrl.InitTimer(UserManager.curTime,finishTime,ProducePanelCallBack);
				producePanelCtrl.ShowPanel();
				break;
			}
			case CBCropCompleteProto.canGather:
			case CBCropCompleteProto.noProduce:{
				producePanelCtrl.HidePanel();
				break;
			}
			}
		}
	}

	public override void Init()
    {
        base.Init();
		InitCityStyle();
		//Init it selectPivot
		GameObject selectPivot =(GameObject) Instantiate(
			selectPivotPrefab.transform.Find("xz_"+SelfCityBuilding.PrototypeId).gameObject
		);
		selectPivot.name = "xz_"+SelfCityBuilding.PrototypeId +"_show";
		this.selectPivotRenderer = selectPivot.renderer;
		selectPivotRenderer.enabled =false;
		
		//init its state
		UpdateResState(selfCityBuilding);
		// The model's state decides which timers Update polls. Without these calls, a building
		// loaded mid-upgrade or mid-production would never send its completion request.
		SetUpgradeTimeState(SelfCityBuilding.State);
		SetCropTimerState(SelfCityBuilding.CropStateData.CropState);
		
		if(selfCityBuilding.State == CityBuilding.UPGRADING){
			AutoUpgradingEffectLogic(selfCityBuilding.State);
		}
    }

    public override void Start()
    {
        base.Start();

    }

    public override void OnBuildingPressed(IUIObject obj)
    {
        base.OnBuildingPressed(obj);
		StartCoroutine(HighlightBuilding());
		
		// A VIP building without privilege never reaches DoResBuildingPressed. It only offers the
		// shop through the confirm box.
		if(SelfCityBuilding.IsVipBuilding()){
			if(!SelfCityBuilding.Privilege){
				ChangeUIEventArgs attr = ConfirmBoxCtrl.CreateSelfArgs(I18NManager.Instance.GetProp("res.vip.confirm.content"));
				ConfirmBoxCtrl.Instance.OpenSelf(this,OnVipBuyCallback,new ChangeUIEventArgs(),attr);
			}else{
				DoResBuildingPressed();
			}
		}else{
			DoResBuildingPressed();
		}
    }
	
	private void DoResBuildingPressed(){
		// The tap action depends on the derived state: idled buildings show a tip or the unlock
		// offer, idle ones open the two-button panel, and finished ones harvest straight away.
		switch(selfCityBuilding.GetResBuildingState()){
			case CityBuilding.IDLED_BUILDING:{
				CityResourceData resData = UserManager.Instance.CityResourceData;
				switch( selfCityBuilding.State){
					// State -2 means the building cannot be acted on; its description is shown as
					// a tip.
					case -2:{
						TipBoxCtrl.Instance.Show(selfCityBuilding.Desc);
						break;
					}
					// State -1 is the locked building that can be unlocked by paying gold, and
					// cash too if CostCash is above zero.
					case -1:{
						CBCropUnopenData cropUnOpen = selfCityBuilding.CropUnopenData;
						CityRequireConditonData govPro = null;
						// These checks only log. A null cropUnOpen or RequireBuildings still
						// throws on the following lines.
						if(cropUnOpen == null) Debug.Log("cropUnOpen :  is null");
						if(cropUnOpen.RequireBuildings == null) Debug.Log("cropUnOpen.RequireBuildings :  is null");
						// Only the first required building is checked. With no requirements,
						// govPro stays null and only the costs are checked.
						if(cropUnOpen.RequireBuildings.Count !=0){
							govPro = cropUnOpen.RequireBuildings[0];
						}
						if(null == govPro){
							Debug.Log("govPro == null");
							// Gold is checked before cash, so the player sees only the first
							// shortfall, never both.
							if(resData.GoldAmount<cropUnOpen.CostGold){
								TipBoxCtrl.Instance.Show(
									string.Format(I18NManager.Instance.GetProp("res.unopen.need.gold"),cropUnOpen.CostGold)
								);
							}else if(resData.Cash < cropUnOpen.CostCash){
								TipBoxCtrl.Instance.Show(
									string.Format(I18NManager.Instance.GetProp("res.unopen.need.cash"),cropUnOpen.CostCash)
								);
							}else{
								string ctx ;
								// With CostCash of 0 the shorter text without a cash amount is
								// used, so the message never shows "0 cash".
								if(cropUnOpen.CostCash >0){
									ctx = string.Format(I18NManager.Instance.GetProp("res.unopen.confirm.content1"),cropUnOpen.CostGold, cropUnOpen.CostCash, selfCityBuilding.Name);
								}else{
									ctx = string.Format(I18NManager.Instance.GetProp("res.unopen.confirm.content"),cropUnOpen.CostGold,selfCityBuilding.Name);
								}
								ChangeUIEventArgs attr = ConfirmBoxCtrl.CreateSelfArgs(null,ctx,
									I18NManager.Instance.GetProp("res.unopen.confirm.yes"),
									I18NManager.Instance.GetProp("res.unopen.confirm.no"));
								ConfirmBoxCtrl.Instance.OpenSelf(this,OnInactiveConfirmBoxCallBack,new ChangeUIEventArgs(),attr);
							}
						}else{
							Debug.Log("govPro.IsOpen");
							// A required building that is not yet open blocks the unlock
							// regardless of funds.
							if(!govPro.IsOpen()){
								Debug.Log("govPro.Desc : " +  govPro.Desc);
								TipBoxCtrl.Instance.Show(govPro.Desc);
							}else{
								Debug.Log("11111govPro.I.IsOpen");
								if(resData.GoldAmount<cropUnOpen.CostGold){
									TipBoxCtrl.Instance.Show(
										string.Format(I18NManager.Instance.GetProp("res.unopen.need.gold"),cropUnOpen.CostGold)
									);
								}else if(resData.Cash < cropUnOpen.CostCash){
									TipBoxCtrl.Instance.Show(
										string.Format(I18NManager.Instance.GetProp("res.unopen.need.cash"),cropUnOpen.CostCash)
									);
								}else{
									string ctx ;
									if(cropUnOpen.CostCash >0){
										ctx = string.Format(I18NManager.Instance.GetProp("res.unopen.confirm.content1"),cropUnOpen.CostGold,  cropUnOpen.CostCash,  selfCityBuilding.Name);
									}else{
										ctx = string.Format(I18NManager.Instance.GetProp("res.unopen.confirm.content"),cropUnOpen.CostGold,selfCityBuilding.Name);
									}
									ChangeUIEventArgs attr = ConfirmBoxCtrl.CreateSelfArgs(null,ctx,
										I18NManager.Instance.GetProp("res.unopen.confirm.yes"),
										I18NManager.Instance.GetProp("res.unopen.confirm.no"));
									ConfirmBoxCtrl.Instance.OpenSelf(this,OnInactiveConfirmBoxCallBack,new ChangeUIEventArgs(),attr);
								}
							}
						}
						break;
					}
				}
				break;
			}
			case CityBuilding.NEED_AUTOREFRESH_BUILDING:
			case CityBuilding.IDLE_BUILDING:{
				CityTwoBtnUICtrl testCtrl = FindObjectOfType(typeof(CityTwoBtnUICtrl)) as CityTwoBtnUICtrl;
				// Do not stack this panel over an open CityTwoBtnUICtrl; the tap is ignored
				// instead.
				if(null != testCtrl && testCtrl.IsShowing){
					return ;
				}
				ChangeUIEventArgs attr = new ChangeUIEventArgs();
				attr.Data = selfCityBuilding;
				CityCropTwoBtnUICtrl twoBtnCtrl = ResourceLoader.Instance.GetObjectOf<CityCropTwoBtnUICtrl>();
				twoBtnCtrl.ShowPanel(this,ResTwoBtnCallback,null,attr);
				
				SoundManager.Instance.PlayBuildingClick(audio,selfCityBuilding.GetResOriginalPid());
				break;
			}
			case CityBuilding.FINISH_HARVEST:{
				// A finished harvest needs no dialog. OnCropGathered plays the result when the
				// server replies.
				cityManager.SendLoadCropResource(selfCityBuilding.Id);
				break;
			}
		}
	}
	
	public void OnVipBuyCallback(int callBackCMD,object sender,ChangeUIEventArgs args,out bool destoryCallBack,out bool closePanel ,ChangeUIEventArgs attr){
		// The out flags must be set on every path. The default false keeps the dialog and its
		// callback open for buttons not listed.
		closePanel = destoryCallBack = false;
		switch(callBackCMD){
			case DefaultButtonID.THIRD_BUTTON:{
				break;
			}
			case DefaultButtonID.SECOND_BUTTON:{//confirm
				// When the shop is switched off, the player gets a tip instead of the shop tab.
				if(GameManager.GetInstance().IsShowShop){
					ShopManagerPanelCtrl singleTabCtrl = ResourceLoader.Instance.GetObjectOf<ShopManagerPanelCtrl>();
					singleTabCtrl.OpenSelf(1);
				}else{
					TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("city.upgrade.cash.no.open"));
				}
				closePanel = destoryCallBack = true;
				break;
			}
			case DefaultButtonID.CLOSE_BUTTON:{
				closePanel = destoryCallBack = true;
				break;
			}
		}
	}
	
	public void OnInactiveConfirmBoxCallBack(int callBackCMD,object sender,ChangeUIEventArgs args,out bool destoryCallBack,out bool closePanel ,ChangeUIEventArgs attr){
		closePanel = destoryCallBack = false;
		switch(callBackCMD){
			case DefaultButtonID.THIRD_BUTTON:{
					break;
				}
			case DefaultButtonID.SECOND_BUTTON:{//confirm
					// The confirm button only sends the unlock request. The building state changes
					// later, when OnBuildingOpen arrives.
					cityManager.SendLoadOpenResBuilding(selfCityBuilding.Id);
					closePanel = destoryCallBack = true;
					break;
				}
			case DefaultButtonID.CLOSE_BUTTON:{
					closePanel = destoryCallBack = true;
					break;
				}
		}
	}
	
	/// <summary>
	/// Plays the harvest feedback, then asks for the city resources again and rebuilds style and
	/// timers from the already updated model. The closing wait only delays the end of the
	/// coroutine.
	/// </summary>
	IEnumerator DoGather(HarvestData deltaRes)
	{
		SoundManager.Instance.PlayHavest(audio);
		GameObject cropParticle = (GameObject)Instantiate(cropParticlePrefab,transform.position + cropParticleMover,Quaternion.identity);
		GameObject v = (GameObject)Instantiate(cropResTipPrefab);
		
		v.transform.position = cropParticle.transform.position;
		FlyPickupTipCtrl flyCtrl = v.GetComponent<FlyPickupTipCtrl>();
		flyCtrl.showTime=3;
		flyCtrl.speed = 5;
		// Only positive amounts appear in the text, so a harvest with all amounts at zero shows an
		// empty tip.
		flyCtrl.Init(GetCroppedString(deltaRes));
		UserManager.Instance.SendLoadCityResource(false);
		UpdateResState(selfCityBuilding);
		SetUpgradeTimeState(SelfCityBuilding.State);
		SetCropTimerState(selfCityBuilding.CropStateData.CropState);
		yield return new WaitForSeconds(1.5f);
		
	}

	string GetCroppedString(HarvestData delta){
		StringBuilder sb = new StringBuilder();
		if(delta.ProvideFood >0){
			sb.Append(
				string.Format(I18NManager.Instance.GetProp("crop.delta.3"),delta.ProvideFood)
			);
		}
		if(delta.ProvideStone>0){
			sb.Append(
				string.Format(I18NManager.Instance.GetProp("crop.delta.4"),delta.ProvideStone)
			);
		}
		if(delta.ProvideIron>0){
			sb.Append(
				string.Format(I18NManager.Instance.GetProp("crop.delta.5"),delta.ProvideIron)
			);
		}
		if(delta.ProvideWood>0){
			sb.Append(
				string.Format(I18NManager.Instance.GetProp("crop.delta.6"),delta.ProvideWood)
			);
		}
		if(delta.ProvideGold>0){
			sb.Append(
				string.Format(I18NManager.Instance.GetProp("crop.delta.2"),delta.ProvideGold)
			);
		}
		return sb.ToString();
	}
	
	void UpdateResState(CityBuilding targetBuilding){
		CityStyleCtrl styleCtrl = FindObjectOfType(typeof(CityStyleCtrl)) as CityStyleCtrl;
		CityManager cityManager = FindObjectOfType(typeof(CityManager)) as CityManager;

		string originalStyleName = "style.cb-"+targetBuilding.PrototypeId;
		GameObject originalStyle = GameObject.Find(originalStyleName);
		if(null != originalStyle){
			// The old style is deactivated before Destroy because Destroy only takes effect at the
			// end of the frame. This keeps the old and new style from showing together for one
			// frame.
			originalStyle.SetActiveRecursively(false);
			Destroy(originalStyle);
		}
		int level = targetBuilding.Level;
		GameObject nextStyle = styleCtrl.GetCityStyleResPrefabByIdAndLevel(targetBuilding.PrototypeId, level,targetBuilding.GetResBuildingState());
		if(null != nextStyle){
		
			GameObject nextStyleClone = (GameObject)Instantiate(nextStyle);
			nextStyleClone.name = originalStyleName;
			styleCtrl.FindPosAndAddGameObj(nextStyleClone,targetBuilding.PrototypeId);
		}
		
		if(null != producePanelCtrl){
			switch(targetBuilding.CropStateData.CropState){
				case CBCropCompleteProto.PRODUCING:{
					double finishTime = Convert.ToDouble(targetBuilding.CropStateData.CropFinishTime);
					producePanelCtrl.InitTimer(UserManager.curTime,finishTime,ProducePanelCallBack);
					producePanelCtrl.ShowPanel();
					break;
				}
				case CBCropCompleteProto.canGather:
				case CBCropCompleteProto.noProduce:{
					producePanelCtrl.HidePanel();
					break;
				}
			}
		}
													
		switch(targetBuilding.State){
			// Only state -1 adds the can-upgrade effect. The other states leave an existing effect
			// alone; OnBuildingUpg removes it.
			case -1:{//可升级
				CanUpgradeEffectLogic();
				
				break;
			}
			case -2:
			case 1:
			case CityBuilding.UPGRADING:{
				break;
			}
		}
		
		// Everything below concerns VIP buildings only.
		if(!targetBuilding.IsVipBuilding()){
			return;
		}
		
		// The VIP effect is created once while privilege is missing, and removed once privilege is
		// granted.
		if(!targetBuilding.Privilege){
			if(vipEffect == null){
				vipEffect = (GameObject)Instantiate(vipEffectPrefab,transform.position + vipEffectParticleMover,Quaternion.identity);
				vipEffect.SetActiveRecursively(true);
				// The scene needs an object named "pos" with a child "pos_" plus the prototype id.
				// Otherwise this throws.
				Transform posObj = GameObject.Find("pos").transform;
				Transform target = posObj.FindChild("pos_" + selfCityBuilding.PrototypeId);
				vipEffect.transform.parent = target;
				vipEffect.name = "vip_Effcet_" +  selfCityBuilding.PrototypeId;
			}
		}else if(vipEffect != null){
			Destroy(vipEffect);
		}
		
	}
	
	
	public void BuildingSpeedUpCallback(int callBackCMD,object sender,ChangeUIEventArgs args,out bool destoryCallBack,out bool closePanel ,ChangeUIEventArgs attr){
		closePanel = destoryCallBack = false;
		switch(callBackCMD){
			case SpeedUpState.FINISH:{
				// After a speed-up finishes, completion is requested at once instead of waiting
				// for the Update timer.
				cityManager.SendLoadBuildingComplete(selfCityBuilding.Id);
				if(cityManager.CityBuildListPanelCtrl != null){	
					cityManager.CityBuildListPanelCtrl.SpeedUpCall();				
				}
				closePanel = destoryCallBack = true;
				break;
			}
			case SpeedUpState.RETURN:{
				closePanel = destoryCallBack = true;
				break;
			}
			case SpeedUpState.SHOP:{
				break;
			}
			case SpeedUpState.MORE:{
				closePanel = destoryCallBack = true;
				break;
			}
			// Crop-tag button ids reach this callback too. Only FLAG_FOUR acts: it reopens the
			// two-button panel.
			case CBCropTag.FLAG_ONE:
			case CBCropTag.FLAG_TWO:
			case CBCropTag.FLAG_THREE:{
				break;
			}
			case CBCropTag.FLAG_FOUR:{
				ChangeUIEventArgs attrs = new ChangeUIEventArgs();
				attrs.Data = selfCityBuilding;
				CityCropTwoBtnUICtrl twoBtnCtrl = ResourceLoader.Instance.GetObjectOf<CityCropTwoBtnUICtrl>();
				twoBtnCtrl.ShowPanel(this,ResTwoBtnCallback,null,attrs);
				break;
			}
		}
	}
	
	public void ProduceSpeedUpCallback(int callBackCMD,object sender,ChangeUIEventArgs args,out bool destoryCallBack,out bool closePanel ,ChangeUIEventArgs attr){
		closePanel = destoryCallBack = false;
		switch(callBackCMD){
			// Codes 5 and 6 both request crop completion immediately. Code 8 only closes the
			// panel, and code 7 keeps it open.
			case 5:{
				cityManager.SendLoadCropComplete(selfCityBuilding.Id);
				closePanel = destoryCallBack = true;
				break;
			}
			case 6:{
				cityManager.SendLoadCropComplete(selfCityBuilding.Id);
				closePanel = destoryCallBack = true;
				break;
			}
			case 7:{
				break;
			}
			case 8:{
				closePanel = destoryCallBack = true;
				break;
			}
			case CBCropTag.FLAG_ONE:
			case CBCropTag.FLAG_FOUR:
			case CBCropTag.FLAG_TWO:{
				
				break;
			}
			case CBCropTag.FLAG_THREE:{
				break;
			}
			
		}
	}
	
	public void ResTwoBtnCallback(int callBackCMD ,object sender ,ChangeUIEventArgs args ,out bool destoryCallBack,out bool closePanel,ChangeUIEventArgs attr){
		closePanel = destoryCallBack = false;
		switch(callBackCMD){
			case CBCropTag.FLAG_THREE:{//close
				
				closePanel = destoryCallBack = true;
				break;
			}
			case CBCropTag.FLAG_FOUR:{
				break;
			}
			// FLAG_TWO is the crop button: choose a crop when idle, or speed up when producing. A
			// building that can be gathered only closes the panel.
			case CBCropTag.FLAG_TWO:{
				switch(selfCityBuilding.CropStateData.CropState){
					case CBCropCompleteProto.noProduce:{//select crop
						ChangeUIEventArgs attrs = new ChangeUIEventArgs(selfCityBuilding);
						cropPanelCtrl.OpenSelf(this , CropSelectCallback,new ChangeUIEventArgs(),attrs);
						
						break;
					}
					case CBCropCompleteProto.PRODUCING:{
						ChangeUIEventArgs attrs = SpeedUpPanelCtrl.CreateArgs(SpeedUpPanelCtrl.PRODUCE_TYPE,selfCityBuilding.CropStateData.CropId);
						SpeedUpPanelCtrl speedUpPanel = ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>();
						speedUpPanel.OpenSelf(this,ProduceSpeedUpCallback,new ChangeUIEventArgs(),attrs);
						break;
					}
				}
				closePanel = destoryCallBack = true;
				break;
			}
			case CBCropTag.FLAG_ONE:{
				// FLAG_ONE is the building button: request upgrade info when in state 1, or speed
				// up while upgrading. The upgrade panel opens when OnLoadBuildingUpgradeInfo
				// replies.
				switch(selfCityBuilding.State){//btn0 for building upgrade
					case 1:{
						cityManager.SendLoadCityUpgradeInfo(selfCityBuilding.Id);
						break;
					}
					case CityBuilding.UPGRADING:{
						ChangeUIEventArgs attrs = SpeedUpPanelCtrl.CreateArgs(SpeedUpPanelCtrl.BUILDING_TYPE,selfCityBuilding.Id);
						SpeedUpPanelCtrl speedUpPanel = ResourceLoader.Instance.GetObjectOf<SpeedUpPanelCtrl>();
						speedUpPanel.OpenSelf(this,BuildingSpeedUpCallback,new ChangeUIEventArgs(),attrs);
						break;
					}
				}
				closePanel = destoryCallBack = true;
				break;
			}
			case CBCropTag.FLAG_SIX:
			case CBCropTag.FLAG_FIVE:{
			
				break;
			}
		}
	}
		
	

	public void CropSelectCallback(int callBackCMD ,object sender , ChangeUIEventArgs args ,out bool destoryCallBack,out bool closePanel , ChangeUIEventArgs attr){
		closePanel = destoryCallBack = false;
		switch(callBackCMD){
			case CBCropTag.FLAG_FIVE:{
				// The crop selection panel is expected to return the chosen CropProp in attr.Data.
				// Anything else gives null, and prop.Id then throws.
				CropProp prop = attr.Data as CropProp;
				cityManager.SendLoadUseCropProp(selfCityBuilding.Id,selfCityBuilding.CropStateData.CropId,prop.Id,prop.Level,UserManager.Instance.playerInfo.CityId);
				closePanel = destoryCallBack = true;
				break;
			}
			case CBCropTag.FLAG_ONE:
			case CBCropTag.FLAG_TWO:
			case CBCropTag.FLAG_FOUR:{
				break;
			}
			case DefaultButtonID.THIRD_BUTTON:{
				break;
			}
		}
	}
	
	void ProducePanelCallBack(int callBackCMD ,object sender ,ChangeUIEventArgs args ,out bool destoryCallBack,out bool closePanel,ChangeUIEventArgs attr){
		destoryCallBack = closePanel = false;
		switch(callBackCMD){
			case ProducePanelCtrl.BTN_CMD_TIME_END:{
					
				destoryCallBack = closePanel = true;
				break;
			}
		}
	}

    private void OnUpgradeCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        closePanel = destoryCallBack = false;
		CityCropTwoBtnUICtrl btnCtrl = ResourceLoader.Instance.GetObjectOf<CityCropTwoBtnUICtrl>();
        switch (callBackCMD)
        {
			case DefaultButtonID.THIRD_BUTTON:{
				closePanel = destoryCallBack = true;
				break;
			}
			// The background button hides the two-button panel but leaves the upgrade dialog open.
			case DefaultButtonID.BACKGROUND_BUTTON:{
				btnCtrl.HidePanel();
				break;
			}
			case DefaultButtonID.SECOND_BUTTON:{
				// The final argument false is passed to the upgrade request unchanged.
				cityManager.SendLoadUpgradeBuilding(selfCityBuilding.Id,UserManager.Instance.playerInfo.CityId,false);
				closePanel = destoryCallBack = true;
				break;
			}
		}
	}
	
	void AutoUpgradingEffectLogic(int uState){
		
		// Any state other than UPGRADING removes the upgrading effect. Upgrading creates a new one
		// each time without checking for an existing one.
		if(uState == CityBuilding.UPGRADING){
			CityStyleCtrl styleCtrl = FindObjectOfType(typeof(CityStyleCtrl)) as CityStyleCtrl;

			upgradingEffect = (GameObject)Instantiate(upgradingEffectPrefab);
			upgradingEffect.SetActiveRecursively(true);
			Transform posObj = GameObject.Find("pos").transform;
			Transform target = posObj.FindChild("pos_" + selfCityBuilding.PrototypeId);
			Util.AppendTransformToTransform(upgradingEffect.transform,target);
			
		}else{
			Destroy(upgradingEffect);
		}
	}
	
	void SetCropTimerState(int cropState){
		// States not listed leave cropTimerState unchanged.
		switch(cropState){
			case CBCropCompleteProto.noProduce:
			case CBCropCompleteProto.canGather :{
				cropTimerState = CROPTIMERSTATE_PRODUCED;
				break;
			}
			case CBCropCompleteProto.PRODUCING:{
				cropTimerState = CROPTIMERSTATE_PRODUCING;
				break;
			}
		}
	}
	
	protected override void Update () {
		base.Update();
		long time = 0;
		
		// Two-step timer: once the finish time passes, the state moves to READY. The next frame
		// sends the completion request once and leaves READY, so the request is never repeated
		// every frame.
		switch(upgradeTimeState){
			case UPGRADETIMESTATE_OTHER:
			case UPGRADETIMESTATE_UPGRADED:{
			break;
			}
			case UPGRADETIMESTATE_UPGRADING:{
				bool quickMore = Util.QuickJudgeTimeState(selfCityBuilding.FinishTime,out time);
				if(!quickMore){
					upgradeTimeState = UPGRADETIMESTATE_READYUPGRADE;
				}
				break;
			}
			case UPGRADETIMESTATE_READYUPGRADE:{
				cityManager.SendLoadBuildingComplete(selfCityBuilding.Id);				
				upgradeTimeState = UPGRADETIMESTATE_UPGRADED;
				break;
			}
		}
		
		switch(cropTimerState){
			case CROPTIMERSTATE_OTHER:
			case CROPTIMERSTATE_PRODUCED:{
				break;
			}
			case CROPTIMERSTATE_PRODUCING:{
				bool quickMore = Util.QuickJudgeTimeState(selfCityBuilding.CropStateData.CropFinishTime,out time);
				if(!quickMore){
					cropTimerState = CROPTIMERSTATE_READYPRODUCE;
				}
				break;
			}
			case CROPTIMERSTATE_READYPRODUCE:{
				cityManager.SendLoadCropComplete(selfCityBuilding.Id);
				cropTimerState = CROPTIMERSTATE_PRODUCED;
				break;
			}
		}
	}

    void OnCropPlanted(CBCropStateData newCBCropState, CityBuilding building){
		if(selfCityBuilding.Id != newCBCropState.Cbid){
			return;
		}
		selfCityBuilding.UpdateCropState(newCBCropState);
		UpdateResState(building);
		SetCropTimerState(selfCityBuilding.CropStateData.CropState);
	}
	void OnBuildingUpg(CityBuilding other , CityBuilding self){
		if(other.Id!= SelfCityBuilding.Id){
			return;
		}
		// Once the building opens, the can-upgrade effect is removed before the usual state
		// refresh.
		Destroy(canUpgradEffect);
		OnBuildingFlushState(other,self);
	}

    void OnBuildingFlushState(CityBuilding other, CityBuilding self)
    {
		if(other.Id != selfCityBuilding.Id){
			return;
		}
		
		// self is the local model and other is the server copy. Which parts get copied depends on
		// the old and new state.
		switch(self.State){
			case -2:
			case -1:{
				self.UpdateUpgradeState(other);
				self.UpdateCropState(other.CropStateData);
				self.UpdateCropUnopenData(other);
				break;
			}
			case 1:{
				switch(other.State){
					case -2:
					case -1:{
						self.UpdateUpgradeState(other);
						self.UpdateCropState(other.CropStateData);
						break;
					}
					case 1:{
						self.UpdateUpgradeState(other);
						self.UpdateCropState(other.CropStateData);
						break;
					}
					case CityBuilding.UPGRADING:{
						self.UpdateUpgradeState(other);
						self.UpdateCropState(other.CropStateData);
						break;
					}
				}
				break;
			}
			case CityBuilding.UPGRADING:{
				switch(other.State){
					case -2:
					case -1:{
						self.UpdateUpgradeState(other);
						self.UpdateCropState(other.CropStateData);
						break;
					}
					// Moving from UPGRADING to 1 means the upgrade finished: play the finish
					// effect, and remove the upgrading effect because other.State is no longer
					// UPGRADING.
					case 1:{
						self.UpdateUpgradeState(other);
						OpenUpgradeEffect(Vector3.zero,audio);
						AutoUpgradingEffectLogic(other.State);
						break;
					}
					case CityBuilding.UPGRADING:{
						self.UpdateUpgradeState(other);
						self.UpdateCropState(other.CropStateData);
						break;
					}
				}
				break;
			}
		}
		
		self.UpdateCropUnopenData(other);
		UpdateResState(self);
		SetUpgradeTimeState(selfCityBuilding.State);
		SetCropTimerState(selfCityBuilding.CropStateData.CropState);
		CityCropTwoBtnUICtrl cropCtrl = ResourceLoader.Instance.GetObjectOf<CityCropTwoBtnUICtrl>();
		// Refresh the two-button panel only if it currently shows this building, so its buttons
		// match the new state.
		if(cropCtrl.IsBingSelfBuilding(selfCityBuilding)){
			ChangeUIEventArgs attrs = new ChangeUIEventArgs();
			attrs.Data = selfCityBuilding;
			cropCtrl.ShowPanel(this,ResTwoBtnCallback,null,attrs);
		}
	}
	
	void OnCropGathered(CityBuilding building, HarvestData deltaRes)
    {
		if(selfCityBuilding.Id != building.Id){
			return;
		}
		StartCoroutine(DoGather(deltaRes));
    }
	
	void OnBuildingUpgrade(CityBuilding other , CityBuilding self){
		
		if(other.Id  != selfCityBuilding.Id){
			return;
		}
		SoundManager.Instance.PlayBuildingUpgradeSjj(audio);
		UserManager.Instance.SendLoadCityResource(false);
		self.UpdateUpgradeState(other);
		AutoUpgradingEffectLogic(other.State);
		SetUpgradeTimeState(selfCityBuilding.State);
		UpdateResState(self);
	}
	
	void OnBuildingUpgradeInfo(BuildingUpgradeInfo upgradeInfo){
		if(selfCityBuilding.Id  != upgradeInfo.CurData.Cbid){
			return;
		}
		CityUpgradePanelCtrl panel= ResourceLoader.Instance.GetObjectOf<CityUpgradePanelCtrl>();
		panel.ShowPanel(this,OnUpgradeCallBack,null,upgradeInfo);
		
	}
	
	void OnCityBuildingCropCompleteFunction(CBCropStateData cropStateData , CityBuilding self){
		if(cropStateData.Cbid != selfCityBuilding.Id){
			return ;
		}
		
		UserManager.Instance.SendLoadCityResource(false);
		CBCropStateData cropState = self.CropStateData;
		CityCropTwoBtnUICtrl twoBtnCtrl = ResourceLoader.Instance.GetObjectOf<CityCropTwoBtnUICtrl>();
		// The transition depends on the local crop state (cropState) and the server crop state
		// (cropStateData). A locally gatherable crop ignores every server update.
		switch(cropState.CropState ){
			case CBCropCompleteProto.noProduce:{
				switch(cropStateData.CropState ){
					case CBCropCompleteProto.noProduce:{
						break;
					}
					case CBCropCompleteProto.PRODUCING:{
						self.CropStateData.UpdateCropState(cropStateData);
						UpdateResState(self);
						Debug.Log("is this run ???");
						break;
					}
					case CBCropCompleteProto.canGather:{
						break;
					}
				}
				break;
			}
			case CBCropCompleteProto.PRODUCING:{
				switch(cropStateData.CropState ){
					case CBCropCompleteProto.PRODUCING:{
						self.CropStateData.UpdateCropState(cropStateData);
						// While producing, the open panel is redrawn so its timer shows the new
						// finish time. Once the crop can be gathered, the panel is hidden.
						if(twoBtnCtrl.IsBingSelfBuilding(selfCityBuilding) && twoBtnCtrl.IsShowing){
							ChangeUIEventArgs attr = new ChangeUIEventArgs();
							attr.Data = selfCityBuilding;
							twoBtnCtrl.ShowPanel(this,ResTwoBtnCallback,null,attr);
						}
						UpdateResState(self);
						break;
					}
					case CBCropCompleteProto.canGather:{
						self.CropStateData.UpdateCropState(cropStateData);
						if(twoBtnCtrl.IsBingSelfBuilding(selfCityBuilding) && twoBtnCtrl.IsShowing){
							twoBtnCtrl.HidePanel();
						}
						UpdateResState(self);
						break;
					}
					case CBCropCompleteProto.noProduce:{
						self.CropStateData.UpdateCropState(cropStateData);
						UpdateResState(self);
						break;
					}
				}
				break;
			}
			case CBCropCompleteProto.canGather:{
				switch(cropStateData.CropState ){
					case CBCropCompleteProto.noProduce:{
						break;
					}
					case CBCropCompleteProto.PRODUCING:{
						break;
					}
					case CBCropCompleteProto.canGather:{
						break;
					}
				}
				break;
			}
		}
		// This uses the server state even where the local model was not updated.
		SetCropTimerState(cropStateData.CropState);
	}
	
	void CanUpgradeEffectLogic(){
		if(canUpgradEffect == null){
			// The can-upgrade effect is positioned with cropParticleMover, not a separate offset.
			canUpgradEffect = (GameObject)Instantiate(canUpgrdaEffectPrefab,transform.position + cropParticleMover,Quaternion.identity);
			canUpgradEffect.SetActiveRecursively(true);
			Transform posObj = GameObject.Find("pos").transform;
			Transform target = posObj.FindChild("pos_" + selfCityBuilding.PrototypeId);
			canUpgradEffect.transform.parent = target;
			canUpgradEffect.name = "Effcet_" + selfCityBuilding.PrototypeId;
		}
	}

}
