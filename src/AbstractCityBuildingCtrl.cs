/*
 * Base for city building controllers: Awake finds the CityManager and subscribes to its
 * building-loaded event. When an event names this GameObject, the CityBuilding is stored and Init
 * is called for subclasses to build their view. Start sends presses from the attached UIButton3D
 * to OnBuildingPressed. selfCityBuilding stays null until that event, so the style and effect
 * helpers belong in Init or later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractCityBuildingCtrl : MonoBehaviour {
	protected CityBuilding selfCityBuilding;
	protected Renderer selectPivotRenderer;
	protected CityManager cityManager;
	
	/// <summary>
	/// Stays BUILDING_WAIT_LOAD until a subclass maps the loaded building state through
	/// SetUpgradeTimeState.
	/// </summary>
	protected int upgradeTimeState = UpgradeState.BUILDING_WAIT_LOAD;
	
	public CityBuilding SelfCityBuilding {
		get {
			return selfCityBuilding;
		}
	}
	
	/// <summary>
	/// Run as a coroutine: shows the selection marker for Const.BUILDING_HIGHLIGHT_TIME seconds,
	/// then hides it; selectPivotRenderer must already be assigned.
	/// </summary>
	protected IEnumerator HighlightBuilding () {
		selectPivotRenderer.enabled = true;
		yield return new WaitForSeconds(Const.BUILDING_HIGHLIGHT_TIME);
		selectPivotRenderer.enabled = false;
		
	}
	
	public int UpgradeTimeState {
		get {
			return upgradeTimeState;
		}
		set {
			upgradeTimeState = value;
		}
	}
	
	/// <summary>
	/// Normal, destroy and unlock all become NORMAL_WAIT_STATE, and upgrade becomes
	/// IN_CHANGE_STATE; any other value leaves upgradeTimeState unchanged.
	/// </summary>
	protected void SetUpgradeTimeState (int buidingState) {
		switch(buidingState) {
		case Const.FUNCTION_BUILDING_NORMAL_STATE:
		case Const.FUNCTION_BUILDING_DESTORY_STATE:
		case Const.FUNCTION_BUILDING_UNLOCK_STATE:
			upgradeTimeState = UpgradeState.NORMAL_WAIT_STATE;
			break;
		case Const.FUNCTION_BUILDING_UPGRADE_STATE:
			upgradeTimeState = UpgradeState.IN_CHANGE_STATE;
			break;
		}
	}
	
	//-----system method
	public virtual void Awake() {
		cityManager = FindObjectOfType(typeof(CityManager)) as CityManager;
		// Every building controller gets every load event, so OnBuildingLoaded filters by
		// GameObject.
		cityManager.OnBuildingLoaded += OnBuildingLoaded;
	}
	
	public virtual void Start () {
		UIButton3D uiB3D = GetComponent<UIButton3D>();
		uiB3D.SetValueChangedDelegate(OnPressed);
	}
	
	protected virtual void Update () {
		
	}
	
	public virtual void Destory() {
		cityManager.OnBuildingLoaded -= OnBuildingLoaded;
	}
	

	//---------
	private void OnBuildingLoaded (GameObject receiver, CityBuilding info) {
		if(receiver.gameObject != gameObject) {
			return;
		}
		
		selfCityBuilding = info;
		Init();
	} 
	
	
	private void OnPressed (IUIObject obj) {
		OnBuildingPressed(obj);
	}
	
	//--------
	public virtual void Init () {
		
	}
	
	public virtual void OnBuildingPressed(IUIObject obj) {}
	
	protected virtual void InitCityStyle() {
		CityStyleCtrl cityStyleCtrl = FindObjectOfType(typeof(CityStyleCtrl)) as CityStyleCtrl;
		GameObject myObj = cityStyleCtrl.GetCityStylePrefabByIdAndLevel(selfCityBuilding.PrototypeId, selfCityBuilding.Level);
		// A missing prefab only logs a warning and creates no style object.
		if(myObj != null) {
			GameObject styleObj = Instantiate(myObj) as GameObject;
			styleObj.name = "style.cb-" + selfCityBuilding.PrototypeId;
			cityStyleCtrl.FindPosAndAddGameObj(styleObj, selfCityBuilding.PrototypeId);
		}else {
			Debug.LogWarning("style not found by " + selfCityBuilding.PrototypeId + "/" + selfCityBuilding.Level);
		}
	}
	
	protected virtual void OpenUpgradeEffect (Vector3 mover, AudioSource audioSource) {
		
		SoundManager.Instance.PlayBuildingUpgradeComplete(audioSource);
		
		// The effect is parented under the child pos_<PrototypeId> of the scene object named pos,
		// then moved by mover from that pivot's origin.
		Transform posPivots = GameObject.Find("pos").transform;
		Transform posPivot = posPivots.FindChild("pos_" + selfCityBuilding.PrototypeId);
		GameObject myObj = Instantiate(cityManager.upgradedEffectPrefab) as GameObject;
		Util.AppendTransformToTransform(myObj.transform, posPivot);
		myObj.transform.localPosition = Vector3.zero;
		myObj.transform.Translate(mover);
		
		
		GameObject tip = Instantiate(cityManager.upgradedEffectPicPrefab) as GameObject;
		// The tip billboard follows the effect, offset 5 units up.
		tip.GetComponent<BillboardCtrl>().Init(myObj.transform, new Vector3(0, 5, 0));
	}
}
