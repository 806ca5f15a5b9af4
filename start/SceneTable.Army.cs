// The start's scene table, army part of scene 2: the barracks (bid 7) and the generals' building (bid 8)
// with the panels their manage buttons open (the barracks' ArmyManagerCtrl with its four tabs; the
// generals' panel is GeneralPanel in SceneTable.City.cs), the action points' tip panel, the goods manager
// that hooks the action point and truce panels (built here) up once the city's camera has come, and the
// equipment panel of the toolbar's equip button with its item upgrade panel.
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
		AbstractManagerPanelCtrl manager = ManagerPanel(typeof(ArmyManagerCtrl), new[] { "Army Mgr Tab", "In Training Tab", "Ill Tab", "tab improve" },
			typeof(ArmyManagerPanelCtrl), typeof(CityPricingPanelCtrl), typeof(ArmyIllPanelCtrl), typeof(CityImproveTabCtrl));
		// The wounded tab's treat-all group and button stand on treatAllPoint, which the tab hides with no wounded.
		ArmyIllPanelCtrl ill = (ArmyIllPanelCtrl)manager.allTabCtrls[2];
		ill.treatAllGroup.transform.parent = ill.treatAllBtn.transform.parent = ill.treatAllPoint;
		Dismissed(manager);
		Equipment();
	}

	/// <summary>
	/// The equipment panel: its content panel holds the bag (15 cells "bagcell_N" a page, the page
	/// buttons, items made from a prefab), the general's equipment slots "equipcell_T" (T the inventory
	/// type the code reads from the name) and the item's attributes ("attr_N" cells); its three parts
	/// know each other, as the prefab's references would.
	/// </summary>
	static void Equipment() {
		GameObject root = new GameObject("GeneralEquipmentPanelCtrl");
		root.SetActive(false);
		GameObject content = Child(root, "content");
		GeneralEquipmentPanelCtrl panel = root.AddComponent<GeneralEquipmentPanelCtrl>();
		panel.contentPanel = content.AddComponent<UIPanel>();
		Drop(panel, "contentPanel");
		while (root.transform.childCount > 1) {
			root.transform.GetChild(1).parent = content.transform;
		}
		BagContCtrl bag = panel.bagCtrl;
		GeneralEquipmentContCtrl equip = panel.equipCtrl;
		EquipmentAttrConCtrl attr = panel.attrCtrl;
		bag.attrCtrl = equip.attrCtrl = attr;
		bag.equipCtrl = attr.equipCtrl = equip;
		bag.panelCtrl = equip.panelCtrl = panel;
		equip.bagCtrl = bag;
		Drop(bag, "attrCtrl", "equipCtrl", "panelCtrl");
		Drop(equip, "attrCtrl", "bagCtrl", "panelCtrl");
		Drop(attr, "equipCtrl");
		for (int i = 1; i <= 15; i++) {
			Child(bag.cells.gameObject, "bagcell_" + i).AddComponent<UIButton>();
		}
		equip.equipSlots = new Transform[4];
		for (int i = 0; i < 4; i++) {
			equip.equipSlots[i] = Child(equip.gameObject, "equipcell_" + (i + 1)).AddComponent<UIButton>().transform;
		}
		AttributeCells(attr.cells);
		bag.bagNavPrefab = Prefab("bag page", typeof(UIListItemContainer));
		Child(bag.bagNavPrefab, "state icon").AddComponent<UIButton>();
		bag.bagItemPrefab = Prefab("bag item", typeof(UIButton), typeof(BagItemCtrl));
		Drop(bag, "bagNavPrefab", "bagItemPrefab");
		content.SetActive(false);
		root.SetActive(true);
		root = new GameObject("BagItemUpgradeConCtrl");
		root.SetActive(false);
		content = Child(root, "content");
		BagItemUpgradeConCtrl upgrade = root.AddComponent<BagItemUpgradeConCtrl>();
		upgrade.contentPanel = content.AddComponent<UIPanel>();
		Drop(upgrade, "contentPanel");
		while (root.transform.childCount > 1) {
			root.transform.GetChild(1).parent = content.transform;
		}
		AttributeCells(upgrade.cells);
		for (int i = 1; i <= 3; i++) {
			GameObject slot = Child(upgrade.requireTrans.gameObject, "reqres-" + i);
			slot.AddComponent<SimpleSprite>();
			Child(slot, "amount").AddComponent<SpriteText>();
		}
		content.SetActive(false);
		root.SetActive(true);
	}

	/// <summary>The cells "attr_1".."attr_8" that show an item's attributes, each text shown or hidden by its renderer.</summary>
	static void AttributeCells(Transform cells) {
		for (int i = 1; i <= 8; i++) {
			GameObject cell = Child(cells.gameObject, "attr_" + i);
			cell.AddComponent<Renderer>();
			cell.AddComponent<SpriteText>();
		}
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
