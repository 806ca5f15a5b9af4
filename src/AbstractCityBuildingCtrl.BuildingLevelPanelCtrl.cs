/*
 * Level button for one city building. Init shows the level and routes presses to that building's
 * controller, as if the building itself were tapped. A CityManager state-change subscription made
 * in Start rewrites the number when this building changes.
 */
using System;
using UnityEngine;
/// <summary>
/// Building level panel ctrl.
/// 城市建筑等级面板控制器
/// </summary>
public class BuildingLevelPanelCtrl:MonoBehaviour {
	public UIButton btn;

	private CityBuilding cityBuilding;

	private void Start(){
		CityManager cityManager=FindObjectOfType(typeof(CityManager)) as CityManager;
		cityManager.OnBuildingStateUp+=OnCompleteBuilding;
	}

	public void Init (CityBuilding cb)
	{
		this.cityBuilding = cb;
		this.btn.spriteText.Text = Convert.ToString(cb.Level);
		this.btn.SetValueChangedDelegate(OnBuildingLevelBtnPressed);
	}

	private void OnBuildingLevelBtnPressed (IUIObject uiObj)
	{
		// The controller is looked up by PrototypeId on every press rather than cached.
		AbstractCityBuildingCtrl currCtrl = CityManager.Instance.GetSingleBuildingCtrlByPrototypeId(this.cityBuilding.PrototypeId);
		currCtrl.OnBuildingPressed(null);
	}
	//构建城市回调控制
	private void OnCompleteBuilding(CityBuilding other,CityBuilding self){
		// Events for other buildings are ignored; cityBuilding must be set by Init before any
		// event arrives.
		if(cityBuilding.Id != other.Id){
			return;
		}
		this.btn.spriteText.Text=Convert.ToString(other.Level);
	}
}
