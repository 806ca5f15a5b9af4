// The start's scene table, army part of scene 2: the barracks (bid 7) and the generals' building (bid 8)
// with the panels their manage buttons open, the action points' tip panel, and
// the goods manager that hooks the action point and truce panels (built here) up once the city's camera has come (the barracks' ArmyManagerCtrl with its four tabs; the
// generals' panel is GeneralPanel in SceneTable.City.cs).
using UnityEngine;

public static partial class SceneTable {
	static void Army(CityManager city) {
		GameObject army = Prefab("army building", typeof(ArmyBuildingCtrl), typeof(UIButton3D), typeof(AudioSource));
		Child(army.GetComponent<ArmyBuildingCtrl>().selectPivotPrefab, "xz_7").AddComponent<Renderer>();
		city.armyBuildingPrefab = army;
		GameObject general = Prefab("general building", typeof(GeneralBuildingCtrl), typeof(UIButton3D), typeof(AudioSource));
		Child(general.GetComponent<GeneralBuildingCtrl>().selectPivotPrefab, "xz_8").AddComponent<Renderer>();
		city.generalBuildingPrefab = general;
		city.actionPointTipPanelPrefab = PanelPrefab("ActionPointTipPanelCtrl", typeof(ActionPointTipPanelCtrl));
		Drop(city, "actionPointTipPanelPrefab");
		Root("GoodsNetManagerCtrl", typeof(GoodsNetManagerCtrl));
		Panel("ActionPointPanelCtrl", typeof(ActionPointPanelCtrl));
		Panel("TruceBuyPanelCtrl", typeof(TruceBuyPanelCtrl));
		Dismissed(ManagerPanel(typeof(ArmyManagerCtrl), new[] { "Army Mgr Tab", "In Training Tab", "Ill Tab", "tab improve" },
			typeof(ArmyManagerPanelCtrl), typeof(CityPricingPanelCtrl), typeof(ArmyIllPanelCtrl), typeof(CityImproveTabCtrl)));
	}

	/// <summary>
	/// Wakes a manager panel whose tabs set themselves up on the first frame (as the scene's objects
	/// start), its base panel dismissed: EZ GUI deactivates it once the dismissal is over.
	/// </summary>
	static void Dismissed(AbstractManagerPanelCtrl manager) {
		manager.gameObject.SetActive(true);
		manager.panel.Dismiss();
	}
}
