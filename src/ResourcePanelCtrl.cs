/*
 * Shows the city's food, wood, gold, cash and population capacity as text. The panel subscribes to
 * UserManager's resource-change event in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;
using System;

public class ResourcePanelCtrl : AbstractBasePanelCtrl {
	
	#region Attribute
	
	public SpriteText food;
	public SpriteText wood;
	public SpriteText gold;
	public SpriteText cash;
	public SpriteText population;

	#endregion
	protected override void Awake () {
		base.Awake();
		UserManager.Instance.AddCityResourceChangedEvent(UpdateCityResorce);
	}
	#region MonoBehaviour
	public override void Init(){
		base.Init();
	}


	#endregion
	
	#region method
	
	public override void ShowPanel(){
		base.ShowPanel();
	}
	
	public override void HidePanel(){
		base.HidePanel();
	}
	
	#endregion 
	
	#region protected method
	
	protected override void OnDestroy(){
		base.OnDestroy();
		UserManager.Instance.RemoveCityResourceChangedEvent(UpdateCityResorce);
	}
	
	protected override UIPanelBase GetBasePanel(){
		// The panel base must be a UIPanelBase on the first child.
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	
	#endregion	
	
	#region event 
	
	public void UpdateCityResorce(object sender ,ChangeUIEventArgs args){
		// The event's Data is expected to be a CityResourceData.
		CityResourceData data = args.Data as CityResourceData;
		food.Text = Convert.ToString(data.FoodAmount);
		wood.Text = Convert.ToString(data.WoodAmount);
		gold.Text = Convert.ToString(data.GoldAmount);
		cash.Text = Convert.ToString(data.Cash);
		population.Text = Convert.ToString(data.PopulationCapacity);
	}
	#endregion
	
	
}
