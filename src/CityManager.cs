/*
 * Runs the city scene: Start hooks OnResponse to the shared network client, maps prototype ids to
 * building prefabs, creates the HUD panels and asks the server for city info and the building
 * list. The first building-list reply fills `buildings`, spawns one object per building in Init,
 * then plays the camera slide coroutine that reveals the panels and unlocks input. Each later
 * reply is routed by command id in OnResponse: the handler builds a fresh CityBuilding or
 * CBCropStateData and passes it, together with the stored record from `buildings`, to a public
 * delegate field for other components. Send methods and handlers pair up through these command
 * ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelveLix;
using SelveLix.Data;
using System;

/// <summary>
/// Scene singleton: Awake sets the instance, and the first building-list reply drives scene setup
/// through Init and CameraSlide.
/// </summary>
public class CityManager : MonoBehaviour
{
	/// <summary>
	/// Handlers pass the copy freshly parsed from the reply as `other` and the record stored in
	/// `buildings` as `building`, e.g. BuildingUpgrade_Itnl calls it as (cb, lastCB).
	/// </summary>
	public delegate void BuildingUpgradeDelegate(CityBuilding other,CityBuilding building);
	/// <summary>
	/// `other` is the new data and `last` is the stored record; FireVipCityBuildingUpdate passes
	/// the same object for both.
	/// </summary>
	public delegate void CompleteBuildingDelegate(CityBuilding other,CityBuilding last);
	public delegate void CropResourceDelegate(CityBuilding building, HarvestData deltaRes);
	public delegate void UseCropPropDelegate(CBCropStateData targetCropState,CityBuilding self);
	public delegate void BuildingUpgradeCompleteNotifyDelegate(CityBuilding building);
	public delegate void GovUpgradedDelegate();
	public delegate void BuildingLoadedDelegate(GameObject building,CityBuilding info);
	public delegate void LoadBuildingUpgradeInfoDelegate(BuildingUpgradeInfo upgradeInfo);
	public delegate void BuildingPressedDelegate(CityBuilding building);
	public delegate void CityBuildingCropCompleteDelegate(CBCropStateData data,CityBuilding self);
	/// <summary>
	/// Raised by LoadOpenResBuilding with the parsed building first and the stored record second.
	/// </summary>
	public delegate void UnOpenIdle(CityBuilding building, CityBuilding self);
	
	/// <summary>
	/// Building-list command: sent by SendLoadCityBuildingList, answered in LoadCityBuildingList.
	/// </summary>
	public const int CMD_INIT_CITYBUILDING = 304;
	public const int CMD_OPEN_RES_BUILDING = 313;
	/// <summary>
	/// OnResponse matches this id but its branch is empty, so replies with it cause no action.
	/// </summary>
	public const int CMD_NOTIFY_CROP_COMPLETE = 605;
	public const int CMD_CROP_COMPLETE = 606;
	
	/// <summary>
	/// Set in Awake; Instance falls back to a scene search only while this is null.
	/// </summary>
	private static CityManager mInstance;
	public GameObject newPlayerHelpManager;
	public GameObject cityResFunNameHolderPrefab;
	public GameObject cityUpgradingListPanelPrefab;
	public GameObject playerPanelPrefab;
	public GameObject chatLastPanelPrefab;
	public GameObject resourcePanelPrefab;
	public GameObject cropPanelPrefab;
	public GameObject actionPointTipPanelPrefab;
	public GameObject upgradedEffectPrefab;
	public GameObject upgradedEffectPicPrefab;
	public GameObject battleWarningDataHolderPrefab;
	public GameObject pveTaskBtnPrefab;
	public GameObject quickMenuPanelPrefab;
	
	public GameObject storageBuildingPrefab;
	public GameObject wallBuildingPrefab;
	public GameObject govBuildingPrefab; //1
	
	public GameObject houseBuildingPrefab_1; //2
	public GameObject foodBuildingPrefab_1; //3
	public GameObject woodBuildingPrefab_1; //6
	public GameObject armyBuildingPrefab; //7
	public GameObject generalBuildingPrefab; //8
	public GameObject marketBuildingPrefab; //10
	public GameObject sGameBuildingPrefab;//13
	
	/// <summary>
	/// The extra house, food and wood variants are registered under prototype ids 14 to 22 in
	/// RegisterBuildingPrefab.
	/// </summary>
	public GameObject houseBuildingPrefab_2;
	public GameObject houseBuildingPrefab_3;
	public GameObject houseBuildingPrefab_4;
	public GameObject foodBuildingPrefab_2;
	public GameObject foodBuildingPrefab_3;
	public GameObject foodBuildingPrefab_4;
	public GameObject woodBuildingPrefab_2;
	public GameObject woodBuildingPrefab_3;
	public GameObject woodBuildingPrefab_4;
	
	/// <summary>
	/// True until the first successful building-list reply. That reply fills `buildings` and runs
	/// Init. Later replies are only compared against the stored records.
	/// </summary>
	private bool firstInitCityBuildings = true;
	
	public CityInfo cityInfo;
	//gov building info
	private CityBuilding goveBuilding;
	
	public Camera camera;
	public Camera uiCamera;
	
	private NetClient client;
	
	[HideInInspector]
	public ResourcePanelCtrl resourcePanelCtrl;

	[HideInInspector]
	public PlayerPanelCtrl playerPanelCtrl;
	[HideInInspector]
	public CropPanelCtrl cropPanelCtrl;
	ChatLastMsgPanelCtrl chatLastMsgPanelCtrl;
	ActionPointTipPanelCtrl actionPointTipPanelCtrl;
	SmallGameCountDownPanel smallGameCountDownPanel;
	CityBuildListPanelCtrl cityBuildListPanelCtrl;
	CityResGroupFunNameCtrl cityResGroupFunNameCtrl;
	QuickMenuPanelCtrl quickMenuPanelCtrl;	
	BattleWarningDataHolderCtrl battleWarningDataHolderCtrl;
	PVETaskBtnCtrl pVETaskBtnCtrl;
	[HideInInspector]
	public Dictionary<long, CityBuilding> buildings; //all city buildings <citybuildingId,building data>
	/// <summary>
	/// Filled in FireInitBuilding with Dictionary.Add, so each prototype id can contribute only one
	/// controller.
	/// </summary>
	Dictionary<long, AbstractCityBuildingCtrl> buildingCtrls; //all city building controllers <prototypeId,ctrl>
	Dictionary<int, GameObject> buildingPrefabs; //all city building prefabs

	CameraController camCtrl;

	public static CityManager Instance {
		get {
			if (mInstance == null) {
				mInstance = FindObjectOfType (typeof(CityManager)) as CityManager;
			}
			return mInstance;
		}
	}

	public CityInfo CityInfo {
		get {
			return cityInfo;
		}
	}

	public CityBuilding GoveBuilding {
		get {
			return goveBuilding;
		}
	}
	
	public CityBuildListPanelCtrl CityBuildListPanelCtrl {
		get {
			return cityBuildListPanelCtrl;
		}
	}
	
	#region delegate event
	public BuildingLoadedDelegate OnBuildingLoaded;
	public BuildingUpgradeDelegate OnBuildingUpgradeFunction;
	public LoadBuildingUpgradeInfoDelegate OnLoadBuildingUpgradeInfo;
	public BuildingPressedDelegate OnBuildingPressed;

	public CompleteBuildingDelegate OnBuildingStateUp;
	public CropResourceDelegate OnCropResource;
	public UseCropPropDelegate OnUseCropProp;
	public BuildingUpgradeCompleteNotifyDelegate OnBUCNFunction;
	public CityBuildingCropCompleteDelegate OnCityBuildingCropComplete;
	public Util.UIEventHandler OnCityCameraComplete;
	public UnOpenIdle OnBuildingOpen;
	#endregion
	
	/// <summary>
	/// Setting the instance here, before any Start runs, lets other components use Instance without
	/// a scene search.
	/// </summary>
	void Awake ()
	{
		mInstance = this;
		firstInitCityBuildings = true;
	}

	// Use this for initialization
	void Start ()
	{
		Instantiate (Resources.Load ("prefab/city loader"));

		client = SelveLixManager.Instance.Client;
		client.AddResponseListener (OnResponse);
		
		buildingPrefabs = new Dictionary<int, GameObject> ();
		RegisterBuildingPrefab ();
		buildings = new Dictionary<long, CityBuilding> ();
		buildingCtrls = new Dictionary<long, AbstractCityBuildingCtrl> ();
		
		LoadCityInfo ();
		
		InitPlayerPanel ();
		InitResourcePanel ();
		InitCityUpgradingListPanelPrefab ();
		InitCityResGroupFunNameCtrlPrefab();
		InitCropPanel ();
		InitChatPanel ();
		InitAPTipPanel();
		InitQuickMenuPanel ();
		InitBattleWarningDataHolderPanel();
		UserManager.Instance.SendDeviceToken ();
		TimeManager.Instance.Init ();
		
		SendLoadCityBuildingList (false);
	}

	/// <summary>
	/// Input is locked before buildings spawn. InOutCtrl objects are switched off here and switched
	/// back on, with input unlocked, at the end of CameraSlide.
	/// </summary>
	void Init(){
		UIManager.instance.LockInput();
		
		InitCityStyle ();
		FireInitBuilding ();
		InOutCtrl[] inOutCtrl = FindObjectsOfType(typeof(InOutCtrl)) as InOutCtrl[];
		for(int i=0;i < inOutCtrl.Length; i++){
			inOutCtrl[i].SetState(false);
		}
		StartCoroutine(CameraSlide());
	}

	/// <summary>
	/// Tells subscribers false, plays the "camera home" clip, hides the loading panel, and waits
	/// out the clip's length. It then shows the HUD panels and tells subscribers true.
	/// </summary>
	IEnumerator CameraSlide(){
		if (OnCityCameraComplete != null)
		{
			ChangeUIEventArgs argsFalse = new ChangeUIEventArgs();
			argsFalse.Boolean = false;
			OnCityCameraComplete(this,argsFalse);
		}
		
		string cameraSlideAniName = "camera home";
		Animation cityAni = this.camera.GetComponent<Animation>();
		cityAni.Play(cameraSlideAniName);
		
		// A near-zero wait, which resumes on a later frame. The animation has started before the
		// loading panel is hidden.
		yield return new WaitForSeconds(0.0001f);
		LevelLoadCtrl.Instance.HidePanel();
		Debug.Log ("//OnCameraMoved  " + (DateTime.Now -  Util.LoadTime).TotalSeconds + " s");

		DateTime time = System.DateTime.Now;
		// The time these three GetObjectOf calls take is measured by the log right after them.
		ResourceLoader.Instance.GetObjectOf<AnnManagerPanelCtrl>();
		ResourceLoader.Instance.GetObjectOf<ReportHistoryPanelCtrl>();
		ResourceLoader.Instance.GetObjectOf<GeneralManagerPanelCtrl>();
		Debug.Log("//OnCameraMoved A " + (DateTime.Now -  time).TotalSeconds + " s");

		// Waits the clip's full length from this point, so the panels appear once the camera slide
		// has ended.
		yield return new WaitForSeconds(cityAni[cameraSlideAniName].length);
		
		playerPanelCtrl.ShowPanel();
		resourcePanelCtrl.ShowPanel();
		chatLastMsgPanelCtrl.OpenSelf();
		actionPointTipPanelCtrl.ShowPanel();
		quickMenuPanelCtrl.ShowPanel();
		cityBuildListPanelCtrl.InitSelf(this);
		battleWarningDataHolderCtrl.InitSelf();
		
		InitPVETaskBtn ();
		
		// Looked up lazily, since this class never instantiates this panel.
		if(smallGameCountDownPanel == null){
			smallGameCountDownPanel = FindObjectOfType(typeof(SmallGameCountDownPanel)) as SmallGameCountDownPanel;
		}
		smallGameCountDownPanel.ShowPanel();

		if (OnCityCameraComplete != null){
			ChangeUIEventArgs argsTrue = new ChangeUIEventArgs();
			argsTrue.Boolean = true;
			OnCityCameraComplete(this,argsTrue);
			// Cleared after the true notification, so each subscriber is told once; a component
			// that needs a later slide must subscribe again.
			OnCityCameraComplete = null;
		}

		PinchCamera pinchCtrl = FindObjectOfType(typeof(PinchCamera)) as PinchCamera;
		pinchCtrl.Init();

		
		InOutCtrl[] inOutCtrl = FindObjectsOfType(typeof(InOutCtrl)) as InOutCtrl[];
		foreach(InOutCtrl ctrl in inOutCtrl){
			ctrl.SetState(true);
		}
		UIManager.instance.UnlockInput();
		
		// The picture help is shown while the per-user key exists. OnHelpEnd deletes the key when
		// its OK button fires, so the help appears until it is dismissed once.
		if( PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.help_show_city")) ){
			PictureHelpCtrl helpCtrl = ResourceLoader.Instance.GetObjectOf<PictureHelpCtrl>();
			helpCtrl.okBtn.AddValueChangedDelegate(OnHelpEnd);
			helpCtrl.ShowPanel();
		}else if( PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.help_show_city")) && !PlayerPrefs.HasKey("notice_city")){
			PlayerPrefs.SetInt("notice_city", 1);
		}
		// Only the first key present takes effect. Any of the first three spawns
		// newPlayerHelpManager; only NEWPLAYERHELPEND opens NewPlayerHelpPanel instead.
		if(PlayerPrefs.HasKey("_SGAMEHELP")){
			Debug.Log ("1");
			GameObject.Instantiate(newPlayerHelpManager);
		}else if(PlayerPrefs.HasKey("MISSIONHELP")){
			Debug.Log ("2");
			GameObject.Instantiate(newPlayerHelpManager);
		}else if(PlayerPrefs.HasKey("NEXTEXPHELP")){
			Debug.Log ("3");
			GameObject.Instantiate(newPlayerHelpManager);
		}else if(PlayerPrefs.HasKey("NEWPLAYERHELPEND")){
			NewPlayerHelpPanel newPlayerHelp = ResourceLoader.Instance.GetObjectOf<NewPlayerHelpPanel>();
			newPlayerHelp.ShowPanel();
		}
	}
	
	/// <summary>
	/// Removes the per-user help key so the picture help no longer opens in CameraSlide, then opens
	/// the new-player help panel.
	/// </summary>
	private void OnHelpEnd(IUIObject obj){
		PlayerPrefs.DeleteKey(Util.GetPrefKey("uid-{0}.help_show_city"));	
		NewPlayerHelpPanel npHelp = ResourceLoader.Instance.GetObjectOf<NewPlayerHelpPanel>();
		npHelp.ShowPanel();
	}

	private void InitCityStyle ()
	{
	}
	/// <summary>
	/// Refreshs the city style by cityBuilding prototype id and level.
	/// warn: you must upgrade the cityBuilding first,and send the upgraded BP.
	/// </summary>
	public void RefreshCityStyleByUpgrade(CityBuilding cityBuilding){
		
		string styleNodeName = "style.cb-"+ cityBuilding.PrototypeId;
		GameObject cityTmp = GameObject.Find(styleNodeName);
		if(cityTmp != null) {
			cityTmp.SetActiveRecursively(false);
			Destroy(cityTmp);
		}
		
		CityStyleCtrl styleCtrl = FindObjectOfType(typeof(CityStyleCtrl)) as CityStyleCtrl;
		GameObject cityStyle = styleCtrl.GetCityStylePrefabByIdAndLevel(cityBuilding.PrototypeId,cityBuilding.Level);
		if(cityStyle != null){
			GameObject newCityStyleObj = Instantiate(cityStyle) as GameObject;
			newCityStyleObj.name = styleNodeName;
			styleCtrl.FindPosAndAddGameObj(newCityStyleObj,cityBuilding.PrototypeId);
		}
	}

	/// <summary>
	/// Spawns one object for each stored building whose prototype has a registered prefab and skips
	/// the rest with a warning. Each object's UIButton3D carries its CityBuilding, so
	/// On3DButtonPressed can report which building was tapped. OnBuildingLoaded fires once per
	/// spawned object, so listeners must subscribe before the first building-list reply arrives.
	/// </summary>
	void FireInitBuilding ()
	{
		DateTime time = System.DateTime.Now;

		foreach(KeyValuePair<long,CityBuilding> entry in buildings){
			if (!buildingPrefabs.ContainsKey (entry.Value.PrototypeId)) {
				Debug.LogWarning("No found building prefab by id "+entry.Value.PrototypeId);
				continue;
			}
			GameObject tmp = Instantiate (buildingPrefabs [entry.Value.PrototypeId]) as GameObject;
			// Dictionary.Add throws when a prototype id repeats, so this assumes at most one
			// building per prototype id.
			buildingCtrls.Add (entry.Value.PrototypeId, tmp.GetComponent<AbstractCityBuildingCtrl> ());
			// For example, prototype 1 with id 57 gives "cb-1-57"; the government and prototype-13
			// names are also saved in PlayerPrefs.
			tmp.name = "cb-" + entry.Value.PrototypeId +"-"+entry.Value.Id ;
			if(entry.Value.PrototypeId == 1){
				PlayerPrefs.SetString("GOVBUILDINGID",tmp.name);
			}else if(entry.Value.PrototypeId == 13){
				PlayerPrefs.SetString("SGAMEBUILDINGID",tmp.name);
			}
			UIButton3D btn3D = tmp.GetComponent<UIButton3D>();
			btn3D.Data = entry.Value;
			btn3D.SetValueChangedDelegate (On3DButtonPressed);
			if(OnBuildingLoaded != null){
				OnBuildingLoaded(tmp,entry.Value);
			}
		}
		TimeSpan interval_time = System.DateTime.Now -  time;
		Debug.Log ("//FireInitBuilding  " + interval_time.TotalSeconds.ToString() + " s");
	}

	/// <summary>
	/// Ids 4, 5 and 11 have no entry, so FireInitBuilding skips buildings with those prototypes.
	/// Dictionary.Add means this can run only once; Start calls it a single time.
	/// </summary>
	private void RegisterBuildingPrefab ()
	{
		buildingPrefabs.Add (1, govBuildingPrefab); //1
		buildingPrefabs.Add (2, houseBuildingPrefab_1); //2
		buildingPrefabs.Add (3, foodBuildingPrefab_1); //3
		buildingPrefabs.Add (6, woodBuildingPrefab_1); //6
		buildingPrefabs.Add (7, armyBuildingPrefab); //7
		buildingPrefabs.Add (8, generalBuildingPrefab); //8
		buildingPrefabs.Add (9, storageBuildingPrefab); //9
		buildingPrefabs.Add (10, marketBuildingPrefab); //10
		buildingPrefabs.Add (12, wallBuildingPrefab); //12
		buildingPrefabs.Add (13, sGameBuildingPrefab); //13
		
		//多人物建筑
		buildingPrefabs.Add (14, houseBuildingPrefab_2);
		buildingPrefabs.Add (15, houseBuildingPrefab_3);
		buildingPrefabs.Add (16, houseBuildingPrefab_4);
		buildingPrefabs.Add (17, foodBuildingPrefab_2);
		buildingPrefabs.Add (18, foodBuildingPrefab_3);
		buildingPrefabs.Add (19, foodBuildingPrefab_4);
		buildingPrefabs.Add (20, woodBuildingPrefab_2);
		buildingPrefabs.Add (21, woodBuildingPrefab_3);
		buildingPrefabs.Add (22, woodBuildingPrefab_4);
	}
	
	/// <summary>
	/// Returns null, with a warning, for an id not in `buildings`.
	/// </summary>
	public CityBuilding GetCityBuildingById (long id)
	{
		if (buildings.ContainsKey (id)) {
			return buildings [id];
		} else {
			Debug.LogWarning ("building not found by id " + id);
		}
		return null;
	}

	/// <summary>
	/// Gets the city building by prototype identifier.不够严谨,taking sandtable for an example.
	/// </summary>
	/// <returns>The city building by prototype identifier.</returns>
	/// <param name="prototypeId">Prototype identifier.</param>
	public CityBuilding[] GetCityBuildingByPrototypeId(int prototypeId){
		List<CityBuilding> collection = new List<CityBuilding>();
		foreach(KeyValuePair<long,CityBuilding> entry in buildings){
			if(entry.Value.PrototypeId == prototypeId){
				collection.Add (entry.Value);
			}
		}
		return collection.ToArray();
	}
	
	/// <summary>
	/// The id must be in `buildings`; otherwise cb is null and reading PrototypeId throws.
	/// </summary>
	public AbstractCityBuildingCtrl GetSingleBuildingCtrlByCityBuildingId (long id)
	{
		CityBuilding cb = GetCityBuildingById (id);
		return GetSingleBuildingCtrlByPrototypeId (cb.PrototypeId);
	}

	public AbstractCityBuildingCtrl GetSingleBuildingCtrlByPrototypeId (int prototypeId)
	{
		if(buildingCtrls.ContainsKey(prototypeId)){
			return buildingCtrls [prototypeId];
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first match in enumeration order, or null when there is none.
	/// </summary>
	public CityBuilding GetSingleCityBuildingByPrototypeId (int prototypeId)
	{
		foreach(KeyValuePair<long,CityBuilding> entry in buildings){
			if(entry.Value.PrototypeId == prototypeId){
				return entry.Value;
			}
		}
		return null;
	}

	public void InitCityUpgradingListPanelPrefab ()
	{
		GameObject tmp = Instantiate (cityUpgradingListPanelPrefab) as GameObject;
		cityBuildListPanelCtrl = tmp.GetComponent<CityBuildListPanelCtrl> ();
	}
	
	public void InitCityResGroupFunNameCtrlPrefab ()
	{
		GameObject tmp = Instantiate (cityResFunNameHolderPrefab) as GameObject;
		cityResGroupFunNameCtrl = tmp.GetComponent<CityResGroupFunNameCtrl>();
	}

	/// <summary>
	/// The player panel subscribes to resource changes before InitResourcePanel sends the first
	/// resource request.
	/// </summary>
	public void InitPlayerPanel(){
		GameObject tmp = Instantiate(playerPanelPrefab) as GameObject;
		playerPanelCtrl = tmp.GetComponent<PlayerPanelCtrl>();
		UserManager.Instance.AddCityResourceChangedEvent(playerPanelCtrl.OnResStateUpdate);
	}
	
	private void InitResourcePanel(){
		GameObject tmp = Instantiate(resourcePanelPrefab) as GameObject;
		resourcePanelCtrl = tmp.GetComponent<ResourcePanelCtrl>();
		// The resource reply is delivered to subscribers registered with
		// AddCityResourceChangedEvent, such as the player and action-point panels.
		UserManager.Instance.SendLoadCityResource ();
	}
	
	
	/// <summary>
	/// Uses the chat panel's own accessor instead of instantiating a prefab.
	/// </summary>
	private void InitChatPanel(){
		chatLastMsgPanelCtrl = ChatLastMsgPanelCtrl.Instance ();
		Debug.Log ("InitChatPanel : " + chatLastMsgPanelCtrl);
	}
	
	private void InitAPTipPanel(){
		GameObject tmp = Instantiate(actionPointTipPanelPrefab) as GameObject;
		actionPointTipPanelCtrl = tmp.GetComponent<ActionPointTipPanelCtrl>();
		UserManager.Instance.AddCityResourceChangedEvent(actionPointTipPanelCtrl.OnCityResourceChanged);
	}
	
	private void InitQuickMenuPanel(){
		GameObject tmp = Instantiate(quickMenuPanelPrefab) as GameObject;
		quickMenuPanelCtrl = tmp.GetComponent<QuickMenuPanelCtrl>();
	}
	
	private void InitBattleWarningDataHolderPanel(){
		GameObject tmp = Instantiate(battleWarningDataHolderPrefab) as GameObject;
		battleWarningDataHolderCtrl =  tmp.GetComponent<BattleWarningDataHolderCtrl>();
	}
	
	private void InitPVETaskBtn () {
		GameObject tmp = Instantiate(pveTaskBtnPrefab) as GameObject;
		pVETaskBtnCtrl = tmp.GetComponent<PVETaskBtnCtrl>();
	}
	
	private void InitCropPanel ()
	{
		GameObject tmp = Instantiate (cropPanelPrefab) as GameObject;
		cropPanelCtrl = tmp.GetComponent<CropPanelCtrl>();
	}
	
	/// <summary>
	/// Asks for this player's city by id; OnResponse routes the reply to LoadCityInfo_Itnl.
	/// </summary>
	public void LoadCityInfo ()
	{
		UJObject param = UJObject.NewInstance ();
		param.PutLong ("id", UserManager.Instance.playerInfo.CityId);
		client.SendRequest (300, param, false);
	}
	
	/// <summary>
	/// Sends the upgrade complete encouragement.
	/// 3.2.2 座城市建筑升级完成API 
	/// </summary>
	public void SendLoadBuildingComplete (long cbid)
	{
		UJObject param = UJObject.NewInstance ();
		param.PutLong ("cbid", cbid);
		client.SendRequest (308, param, false);
	}
	
	/// <summary>
	/// Sends the load city building upgrade info.
	/// 3.2.3 城市建筑升级详情信息
	/// </summary>
	public void SendLoadCityUpgradeInfo (long cbid)
	{
		UJObject param = UJObject.NewInstance ();
		param.PutLong ("cbid", cbid);
		client.SendRequest (305, param);
	}
	
	void LoadUpgradeInfo_Itnl (UJObject param)
	{
		if (param == null) {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		}
		// States -1 and -2 only show the server message. Any other state is parsed as upgrade
		// info.
		int state = param.GetInt ("state");
		if (state == -1) {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		} else if (state == -2) {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		} 
		BuildingUpgradeInfo info = new BuildingUpgradeInfo ();
		info.LoadFromUJObject (param);
		if (OnLoadBuildingUpgradeInfo != null) {
			OnLoadBuildingUpgradeInfo (info);
		}
	}
	
	/// <summary>
	/// The client calls this for every reply, so command ids not listed here, such as 2200 and 2201
	/// sent below, fall through with no action. A null payload shows a tip naming the command.
	/// </summary>
	private void OnResponse (int cmd, UJObject param)
	{
		if (param == null) {
			TipBoxCtrl.Instance.Show ("Response Error!Class CityManager..cmd:" + cmd);
			return;
		}
		if (cmd == 300) {
			LoadCityInfo_Itnl (param);
		} else if (cmd == 305) {
			LoadUpgradeInfo_Itnl (param);
		} else if (cmd == CMD_INIT_CITYBUILDING) {
			LoadCityBuildingList (cmd, param);
		} else if (cmd == 307) {
			BuildingUpgrade_Itnl (param);
		} else if (cmd == 308) {
			CompleteBuilding_Itnl (param);
		} else if (cmd == 601) {
			LoadUseCropProp (param);
		} else if (cmd == 602) {
			CropResource_Itnl (param);
		}else if(cmd == CMD_NOTIFY_CROP_COMPLETE){
		}else if(cmd == CMD_CROP_COMPLETE){
			LoadCropComplete(cmd,param);
		}else if(cmd == CMD_OPEN_RES_BUILDING){
			LoadOpenResBuilding(cmd,param);
		}
	}
	
	/// <summary>
	/// Its reply arrives as CMD_OPEN_RES_BUILDING and goes to LoadOpenResBuilding.
	/// </summary>
	public void SendLoadOpenResBuilding(long cbid){
		UJObject param = UJObject.NewInstance ();
		param.PutLong ("cbid", cbid);
		client.SendRequest (CMD_OPEN_RES_BUILDING, param);
	}
	
	
	/// <summary>
	/// On state 1, refreshes city resources and raises OnBuildingOpen with the parsed building and
	/// the stored record. The stored record is not replaced here.
	/// </summary>
	void LoadOpenResBuilding(int cmd, UJObject param){
		int state = param.GetInt ("state");
		if (state == 1) {
			UserManager.Instance.SendLoadCityResource ();
			CityBuilding buildingTmp = new CityBuilding ();
			buildingTmp.LoadFromUJObject (param.GetUJObject("data"));
			CityBuilding lastBuilding = GetCityBuildingById (buildingTmp.Id);
			if (OnBuildingOpen != null) {
				OnBuildingOpen (buildingTmp, lastBuilding);
			}
		} else {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
		}
	}
	
	
	/// <summary>
	/// Its reply arrives as CMD_CROP_COMPLETE and goes to LoadCropComplete.
	/// </summary>
	public void SendLoadCropComplete(long cbid){
		UJObject param = UJObject.NewInstance ();
		param.PutLong ("cbid", cbid);
		client.SendRequest (CMD_CROP_COMPLETE, param,false);
	}
	
	/// <summary>
	/// On state 1, parses the crop data under "data" and raises OnCityBuildingCropComplete with the
	/// stored building matched by Cbid; otherwise logs and shows the message.
	/// </summary>
	void LoadCropComplete(int cmd, UJObject param){
		int state = param.GetInt("state");
		if(state == 1){
			CBCropStateData cropData = new CBCropStateData();
			cropData.LoadFromUJObject(param.GetUJObject("data"));
			CityBuilding self = GetCityBuildingById(cropData.Cbid);
			
			if(OnCityBuildingCropComplete != null){
				OnCityBuildingCropComplete(cropData,self);
			}
		}else{
			Debug.Log(param.GetUtfString("msg"));
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
		}
	}
	
	/// <summary>
	/// Acts only when Util.IsInAssignScene(2) is true. It refreshes resources, then requests crop
	/// completion for the given cbid; that reply is handled by LoadCropComplete.
	/// </summary>
	void NotifyCropComplete (int cmd, UJObject param)
	{
		int state = param.GetInt ("state");
		if (state == 1) {
			if(!Util.IsInAssignScene(2)){
				return;
			}
			long cbid = param.GetLong("cbid");
			UserManager.Instance.SendLoadCityResource ();
			
			SendLoadCropComplete(cbid);
		} else {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
		}
	}

	/// <summary>
	/// Parses the optional "data" array plus the top-level object as buildings. It sends a
	/// completion request for each and raises OnBUCNFunction for each, array entries first. For
	/// example, two array entries give three requests, the top-level building last.
	/// </summary>
	void NotifyBuildingUpgradeComplete (int cmd, UJObject param)
	{
		int state = param.GetInt ("state");
		if (state == 1) {
			if(!Util.IsInAssignScene(2)){
				return;
			}
			UJArray arrayForPrefix = param.GetUJArray ("data");
			
			List<CityBuilding> cacheCBList = new List<CityBuilding>();
			
			if(arrayForPrefix != null){
				for (int i = 0; i < arrayForPrefix.Size();i++ ) {
					CityBuilding cbUpgradeTmp = new CityBuilding();
					cbUpgradeTmp.LoadFromUJObject(arrayForPrefix.GetUJObject(i));
					cacheCBList.Add(cbUpgradeTmp);
				}	
			}
			
			CityBuilding buildingTmp = new CityBuilding ();
			buildingTmp.LoadFromUJObject (param);
			
			for(int i=0;i<cacheCBList.Count;i++){
				SendLoadBuildingComplete (cacheCBList [i].Id);
				if (OnBUCNFunction != null){
					OnBUCNFunction (cacheCBList [i]);
				}
			}
			
			SendLoadBuildingComplete (buildingTmp.Id);
			if (OnBUCNFunction != null)
				OnBUCNFunction (buildingTmp);
		} else {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
		}
	}
	
	/// <summary>
	/// A reply with a state other than 1 leaves any previous cityInfo unchanged. cityInfo is
	/// created on first use, then loaded in place.
	/// </summary>
	void LoadCityInfo_Itnl (UJObject param)
	{
		if (param == null) {
			Debug.Log ("Error!!!>>>Class CityManager Function LoadCityInfo_Itnl");
			return;
		}
		int state = param.GetInt ("state");
		if (state != 1) {
			Debug.LogWarning ("LoadCityInfo_Itnl ST: " + state);
			return;
		}
		
		if (cityInfo == null) {
			cityInfo = new CityInfo ();
		}
		
		cityInfo.LoadFromUJObject (param);
	}
	
	/// <summary>
	/// Sends the load city building list.
	/// </summary>
	public void SendLoadCityBuildingList (bool sycn)
	{
		UJObject param = UJObject.NewInstance ();
		param.PutLong ("cid", UserManager.Instance.playerInfo.CityId);
		client.SendRequest (CityManager.CMD_INIT_CITYBUILDING, param, sycn);
	}

	/// <summary>
	/// The first successful reply stores every building and runs Init. Later replies look only at
	/// entries whose BuildingType is 2 and compare each with the stored record. This method never
	/// replaces stored records, so the comparison is against what `buildings` currently holds.
	/// </summary>
	void LoadCityBuildingList (int cmd, UJObject param)
	{
		int state = param.GetInt ("state");
		
		if (state != 1) {
			Debug.LogWarning ("LoadCityBuildingList ST: " + state + "/" + param.GetUtfString ("msg"));
			return;
		}
		
		double svrtime = Convert.ToDouble (param.GetLong ("svrtime"));
		// The server time in the reply becomes UserManager.curTime, converted to double.
		UserManager.curTime = svrtime;
		
		UJArray array = param.GetUJArray ("data");
		int len = array.Size ();
		List<CityBuilding> cacheCBList = new List<CityBuilding>();
		for (int i = 0; i < len; i++) {
			UJObject tmp = array.GetUJObject (i);
			CityBuilding building = new CityBuilding ();
			building.LoadFromUJObject (tmp);
			
			//add to cache
			cacheCBList.Add(building);
		}
		
		if(firstInitCityBuildings){
			firstInitCityBuildings = false;
			for (int i = 0; i < cacheCBList.Count; i++) {
				// Dictionary.Add throws on a repeated building id in the list.
				buildings.Add (cacheCBList[i].Id,cacheCBList[i]);
				
				if(cacheCBList[i].PrototypeId == (int)Tid.TID.GOV){
					goveBuilding = cacheCBList[i];
				}
			}
			
			Init();
		}else{
			for(int i=0;i<cacheCBList.Count;i++){
				if(cacheCBList[i].BuildingType != 2){
					continue;
				}
				
				CityBuilding lastBuilding = GetCityBuildingById(cacheCBList[i].Id);
				
				// For VIP buildings, a Privilege change raises OnBuildingStateUp and skips the
				// state check. Otherwise the same -2 to -1 check as below applies.
				if(lastBuilding.IsVipBuilding()){
					if(lastBuilding.Privilege != cacheCBList[i].Privilege){
						OnBuildingStateUp(cacheCBList[i],lastBuilding);
						Debug.Log("cacheCBList [i] : " + cacheCBList [i].PrototypeId + " run OnBuildingStateUp");
						continue;
					}
					if(lastBuilding.State == -2){
						if(cacheCBList[i].State == -1){
							OnBuildingStateUp(cacheCBList[i],lastBuilding);
						}
					}
					continue;
				}
				
				// A stored State of -2 with a new State of -1 raises OnBuildingStateUp(new,
				// stored); any other pair raises nothing.
				if(lastBuilding.State == -2){
					if(cacheCBList[i].State == -1){
						OnBuildingStateUp(cacheCBList[i],lastBuilding);
					}
				}
			}
		}
	}

	/// <summary>
	/// The CityBuilding was attached to the button's Data in FireInitBuilding.
	/// </summary>
	public void On3DButtonPressed (IUIObject obj)
	{
		if (OnBuildingPressed != null) {
			OnBuildingPressed ((obj as IEZDragDrop).Data as CityBuilding);
		}
	}
	
	/// <summary>
	/// `license` is sent as false first and as true on the re-send from OnConfirmBoxCallBack.
	/// </summary>
	public void SendLoadUpgradeBuilding (long cbid, long cid, bool license)
	{
		UJObject param = UJObject.NewInstance ();
		param.PutLong ("cbid", cbid);
		param.PutLong ("cid", cid);
		param.PutBool ("license", license);
		client.SendRequest (307, param);
	}
	
	/// <summary>
	/// State -1 shows the message. State -2 opens a confirm box carrying cbid in its attachment.
	/// State -3 offers the shop when IsShowShop is set and otherwise shows a tip. Any other state
	/// raises OnBuildingUpgradeFunction(new, stored).
	/// </summary>
	private void BuildingUpgrade_Itnl (UJObject param)
	{
		int state = param.GetInt ("state");
		if (state == -1) {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		} else if (state == -2) {
			ConfirmBoxCtrl tipUI = ConfirmBoxCtrl.Instance;
			ChangeUIEventArgs tipArgs = ConfirmBoxCtrl.CreateSelfArgs (null, param.GetUtfString ("msg"));
			ChangeUIEventArgs attachment = new ChangeUIEventArgs ();
			attachment.Attachment = new Dictionary<string, object> ();
			// Stored as a boxed long, so the (long) cast in OnConfirmBoxCallBack unboxes it
			// directly.
			attachment.Attachment ["cbid"] = param.GetLong ("cbid");
			tipUI.OpenSelf (this, OnConfirmBoxCallBack, attachment, tipArgs);
			return;
		}else if(state == -3){//铜钱不足[提示 花费金票购买 购买面板 close]
			if(GameManager.GetInstance().IsShowShop){
				ConfirmBoxCtrl tipUI = ConfirmBoxCtrl.Instance;
				ChangeUIEventArgs tipArgs = ConfirmBoxCtrl.CreateSelfArgs( null,I18NManager.Instance.GetProp("city.upgrade.queue.full"));
				tipUI.OpenSelf(this,OnUpgradeNoCashConfirmBoxCallBack,new ChangeUIEventArgs(),tipArgs);
			}else{		
				TipBoxCtrl.Instance.Show (I18NManager.Instance.GetProp ("city.upgrade.cash.no.enough"));
			}
			return;
		}else {
			CityBuilding cb = new CityBuilding ();
			cb.LoadFromUJObject (param.GetUJObject ("data"));
			CityBuilding lastCB =  GetCityBuildingById(cb.Id);
			
			if(OnBuildingUpgradeFunction != null){
				OnBuildingUpgradeFunction(cb,lastCB);
			}
			return;
		}
		
	}
	
	#region  铜钱不足提示框回调
	
	/// <summary>
	/// Both out flags default to false, so code 3 and any unlisted code leave the box open. Code 2
	/// opens the shop at tab 0 and closes the box.
	/// </summary>
	public void OnUpgradeNoCashConfirmBoxCallBack (int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		closePanel = destoryCallBack = false;
		switch (callBackCMD) {
			case 3://右上角关闭
				break;
			case 2:
				ShopManagerPanelCtrl shopCtrl = ResourceLoader.Instance.GetObjectOf<ShopManagerPanelCtrl>();
				shopCtrl.OpenSelf(0);
				closePanel = destoryCallBack = true;
				break;
			case 1://取消 关闭
				closePanel = destoryCallBack = true;
				break;
		}
	}
	
	#endregion
	
	/// <summary>
	/// `attr` is the attachment built in BuildingUpgrade_Itnl. Code 2 re-sends the upgrade for its
	/// cbid with license set to true and closes the box; code 1 just closes.
	/// </summary>
	public void OnConfirmBoxCallBack (int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		closePanel = destoryCallBack = false;
		switch (callBackCMD) {
		case 3:
			break;
		case 2:
			SendLoadUpgradeBuilding ((long)attr.Attachment ["cbid"], UserManager.Instance.playerInfo.CityId,true);
			closePanel = destoryCallBack = true;
			break;
		case 1:
			closePanel = destoryCallBack = true;
			break;
		}
	}

	/// <summary>
	/// On state 1, refreshes resources and raises OnBuildingStateUp with the parsed building and
	/// the stored record. Any other state only logs.
	/// </summary>
	private void CompleteBuilding_Itnl (UJObject param)
	{
		int state = param.GetInt ("state");
		if (state != 1) {
			Debug.LogWarning ("CompleteBuilding_Itnl ST: " + param.GetUtfString ("msg"));
			return;
		}
		UserManager.Instance.SendLoadCityResource ();
		CityBuilding buildingTmp = new CityBuilding ();
		buildingTmp.LoadFromUJObject (param.GetUJObject ("data"));
		CityBuilding lastBuilding = GetCityBuildingById (buildingTmp.Id);
		if (OnBuildingStateUp != null) {
			OnBuildingStateUp (buildingTmp, lastBuilding);
		}
	}
	
	/// <summary>
	/// Its reply is handled by CropResource_Itnl.
	/// </summary>
	public void SendLoadCropResource (long cbid)
	{
		UJObject param = UJObject.NewInstance ();
		param.PutLong ("cbid", cbid);
		client.SendRequest (602, param);
	}
	
	/// <summary>
	/// Crop state is parsed from the whole reply, not from "data", and only CropState is written
	/// into the stored building. The harvest object is optional, so OnCropResource may receive null
	/// when "cropped" is absent.
	/// </summary>
	private void CropResource_Itnl (UJObject param)
	{
		int state = param.GetInt ("state");
		if (state != 1) {
			Debug.Log ("msg : " + param.GetUtfString ("msg"));
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		}
		
		CBCropStateData cropStateData = new CBCropStateData ();
		cropStateData.LoadFromUJObject (param);
		
		CityBuilding lastData = GetCityBuildingById (cropStateData.Cbid);
		lastData.CropStateData.CropState = cropStateData.CropState;
		
		HarvestData data = null;
		UJObject harvestObj = param.GetUJObject ("cropped");
		if (harvestObj != null) {
			data = new HarvestData ();
			data.LoadFromUJObject (harvestObj);
		}
		if (OnCropResource != null) {
			OnCropResource (lastData, data);
		}
	}
	
	
	
	/// <summary>
	/// Its reply is handled by LoadUseCropProp.
	/// </summary>
	public void SendLoadUseCropProp (long cbid, long cbcid, int cpid, int level, long cid)
	{
		UJObject param = UJObject.NewInstance ();
		param.PutLong ("cbid", cbid);
		param.PutLong ("cbcid", cbcid);
		param.PutInt ("cpid", cpid);
		param.PutInt ("level", level);
		param.PutLong ("cid", cid);
		client.SendRequest (601, param);
	}
	
	/// <summary>
	/// Updates the stored building's crop state through UpdateCropState before refreshing resources
	/// and notifying, so subscribers see the updated record.
	/// </summary>
	private void LoadUseCropProp (UJObject param)
	{
		int state = param.GetInt ("state");
		if (state != 1) {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		}
		
		
		CBCropStateData cropStateData = new CBCropStateData ();
		cropStateData.LoadFromUJObject (param.GetUJObject ("data"));
		
		
		CityBuilding lastData = GetCityBuildingById (cropStateData.Cbid);
		lastData.UpdateCropState (cropStateData);
		
		UserManager.Instance.SendLoadCityResource ();
		
		if (OnUseCropProp != null) {
			OnUseCropProp (cropStateData, lastData);
		}
	}
	
	/// <summary>
	/// OnResponse has no branch for this command id.
	/// </summary>
	public void SendLoadImproveUpgrade(long ctid,long cid){
		UJObject param = UJObject.NewInstance();
		param.PutLong("ctid",ctid);
		param.PutLong("cid",cid);
		
		client.SendRequest(2201,param);
	}
	
	/// <summary>
	/// OnResponse has no branch for this command id either.
	/// </summary>
	public void SendLoadImproveContent(int tid,long cid){
		UJObject param = UJObject.NewInstance();
		param.PutInt("tid",tid);
		param.PutLong("cid",cid);
		
		client.SendRequest(2200,param);
	}
	
	/// <summary>
	/// Requires the first building list to have loaded; before that goveBuilding is null.
	/// </summary>
	public int GetGoveBuildingLevel ()
	{
		return goveBuilding.Level;
	}
	
	/// <summary>
	/// Sets Privilege on every VIP building and raises OnBuildingStateUp with the same record as
	/// both arguments. The privilege is already changed when subscribers run.
	/// </summary>
	public void FireVipCityBuildingUpdate (bool isVip)
	{
		foreach(KeyValuePair<long,CityBuilding> entry in buildings){
			CityBuilding cb = entry.Value;
			if(cb.IsVipBuilding()){
				cb.Privilege = isVip;
				OnBuildingStateUp(cb,cb);
			}
		}
	}
}
