// The start's scene table, world-map part, in the city (scene 2): the gov panel's slave tab content
// (its list row and the four content prefabs, whose army and resource slots the code indexes) and the
// garrison panel (also on the league map), which the slave city's content finds in the scene, with its general and army rows,
// three defence plans and three general and army plans; the scouting panels (the options, and the result
// with its resource, army and defence slots); the battle warning button and list, with the list's row; the report history, its back button on its
// content panel.
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class SceneTable {
	static void Map() {
		GovManagerPanelCtrl gov = GameObject.Find("GovManagerPanelCtrl").GetComponent<GovManagerPanelCtrl>();
		SlaveTabPanelCtrl slave = (SlaveTabPanelCtrl)gov.allTabCtrls[GovManagerPanelCtrl.TAB_SLAVE];
		GameObject row = Row("slave row", typeof(SlaveListItemCtrl));
		row.GetComponent<SlaveListItemCtrl>().btn.radioGroup = 3;
		slave.slaveListItemPrefab = row;
		slave.mineCityNoSlavePrefab = Prefab("mine city", typeof(MineCityNoSlaveCompCtrl));
		slave.mineCitySlaveByMinePrefab = Prefab("mine city garrisoned", typeof(MineCitySlaveByMineCompCtrl));
		slave.mineCitySlaveByOtherPrefab = Prefab("mine city held", typeof(MineCitySlaveByOtherCompCtrl));
		slave.otherCitySlavePrefab = Prefab("slave city", typeof(OtherCitySlaveCompCtrl));
		Slots(slave.mineCitySlaveByMinePrefab.GetComponent<MineCitySlaveByMineCompCtrl>().cityGarrisonSlaveArmyCompCtrl);
		Slots(slave.mineCitySlaveByOtherPrefab.GetComponent<MineCitySlaveByOtherCompCtrl>().cityGarrisonSlaveResCompCtrl);
		Slots(slave.otherCitySlavePrefab.GetComponent<OtherCitySlaveCompCtrl>().cityGarrisonSlaveArmyCompCtrl);
		Slots(slave.otherCitySlavePrefab.GetComponent<OtherCitySlaveCompCtrl>().cityGarrisonSlaveResCompCtrl);
		Drop(slave, "slaveListItemPrefab", "mineCityNoSlavePrefab", "mineCitySlaveByMinePrefab", "mineCitySlaveByOtherPrefab", "otherCitySlavePrefab");
		GarrisonPanel();
		ScoutPanels();
		Warnings();
	}

	/// <summary>The garrison panel, in the city and on the league map (15), whose toolbar opens it too.</summary>
	static void GarrisonPanel() {
		AbstractManagerPanelCtrl garrison = ManagerPanel(typeof(GarrisonManagerPanelCtrl), new[] { "garrison tab" }, typeof(GarrisonTabPanelCtrl));
		GarrisonTabPanelCtrl tab = (GarrisonTabPanelCtrl)garrison.allTabCtrls[0];
		tab.defSetupItemPrefab = Row("garrisonArmy", typeof(GarrisonArmyItemCtrl));
		tab.defSetupItemPrefab.GetComponent<GarrisonArmyItemCtrl>().armyPlansCtrl = Plans(tab.defSetupItemPrefab);
		tab.armyGeneralDefItemPrefab = Row("garrison general row", typeof(GarrisonGeneralItemCtrl));
		tab.generalPlansComp = Plans(tab.gameObject);
		tab.defensivePlanRadios = new UIRadioBtn[3];
		for (int i = 0; i < 3; i++) {
			tab.defensivePlanRadios[i] = Child(tab.gameObject, "defence plan " + i).AddComponent<UIRadioBtn>();
			tab.defensivePlanRadios[i].radioGroup = 4;
		}
		Drop(tab, "defSetupItemPrefab", "armyGeneralDefItemPrefab");
		Activate(garrison);
	}

	/// <summary>The scouting panels, which the slave tab and the PVP panel open.</summary>
	static void ScoutPanels() {
		Panel("ScoutSelectPanelCtrl", typeof(ScoutSelectPanelCtrl));
		ScoutSelectPanelCtrl scout = (ScoutSelectPanelCtrl)Object.FindObjectOfType(typeof(ScoutSelectPanelCtrl));
		scout.selectPrefab = Row("scout option", typeof(ScoutSelectItemCtrl));
		Drop(scout.transform.GetChild(0), "selectPrefab");
		Panel("ScoutDetailPanelCtrl", typeof(ScoutDetailPanelCtrl));
		ScoutDetailPanelCtrl detail = (ScoutDetailPanelCtrl)Object.FindObjectOfType(typeof(ScoutDetailPanelCtrl));
		detail.resourceCompItemCtrls = ScoutItems(detail, "resource", 3);
		detail.armyCompItemCtrls = ScoutItems(detail, "army", 4);
		detail.defCompItemCtrls = ScoutItems(detail, "defence", 2);
	}

	/// <summary>The battle warnings and the report history.</summary>
	static void Warnings() {
		Panel("BattleWarningBtnPanelCtrl", typeof(BattleWarningBtnPanelCtrl));
		Panel("BattleWarningPanelCtrl", typeof(BattleWarningPanelCtrl));
		BattleWarningPanelCtrl warnings = (BattleWarningPanelCtrl)Object.FindObjectOfType(typeof(BattleWarningPanelCtrl));
		warnings.selectPrefab = Row("warning", typeof(BattleWarningItemCtrl));
		warnings.selectPrefab.GetComponent<BattleWarningItemCtrl>().atkDefSign.stateNames = new[] { "attack", "defend" };
		Drop(warnings.transform.GetChild(0), "selectPrefab");
		PanelOn("ReportHistoryPanelCtrl", typeof(ReportHistoryPanelCtrl), "contentPanel");
	}

	/// <summary>The scouting result's slots of one kind, each an icon with its count.</summary>
	static ScoutItemCompCtrl[] ScoutItems(ScoutDetailPanelCtrl detail, string name, int count) {
		ScoutItemCompCtrl[] items = new ScoutItemCompCtrl[count];
		for (int i = 0; i < count; i++) {
			items[i] = Child(detail.transform.GetChild(0).gameObject, name + " " + (i + 1)).AddComponent<ScoutItemCompCtrl>();
		}
		return items;
	}

	/// <summary>Three plans (0 to 2), each a toggle of three states: unselectable, selectable, selected.</summary>
	static PlanGroupCompCtrl[] Plans(GameObject parent) {
		PlanGroupCompCtrl[] plans = new PlanGroupCompCtrl[3];
		for (int i = 0; i < plans.Length; i++) {
			plans[i] = Child(parent, "plan " + i).AddComponent<PlanGroupCompCtrl>();
			plans[i].stateToggle.stateNames = new[] { "unselect", "canselect", "select" };
		}
		return plans;
	}

	/// <summary>The four army slots of a garrison's army part.</summary>
	static void Slots(CityGarrisonSlaveArmyCompCtrl army) {
		army.armys = new IconAndContentCompCtrl[4];
		for (int i = 0; i < 4; i++) {
			army.armys[i] = Child(army.gameObject, "army " + (i + 1)).AddComponent<IconAndContentCompCtrl>();
		}
	}

	/// <summary>The gold, food and wood rows of a slave city's resource part.</summary>
	static void Slots(CityGarrisonSlaveResCompCtrl res) {
		string[] names = { "gold", "food", "wood" };
		res.resources = new CityGarrisonSlaveResCompItemCtrl[names.Length];
		for (int i = 0; i < names.Length; i++) {
			res.resources[i] = Child(res.gameObject, names[i]).AddComponent<CityGarrisonSlaveResCompItemCtrl>();
		}
	}
}
