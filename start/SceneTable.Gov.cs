// The start's scene table, government part (scene 2): what the government panel's info tab, the
// market and the wall find in the city.
using UnityEngine;

public static partial class SceneTable {
	/// <summary>
	/// The market building (10) and the wall (12) with their panels. The city's own player panel is the one CityManager makes
	/// from its prefab (the rename updates the panel that PlayerPanelCtrl.GetInstance finds), so the
	/// serializer's stand-in for the field goes.
	/// </summary>
	static void Gov(CityManager city) {
		Drop(city, "playerPanelCtrl");
		city.marketBuildingPrefab = Prefab("market building", typeof(MarketBuildingCtrl), typeof(UIButton3D), typeof(AudioSource));
		Child(city.marketBuildingPrefab.GetComponent<MarketBuildingCtrl>().selectPivotPrefab, "xz_10").AddComponent<Renderer>();
		MarketPanel();
		city.wallBuildingPrefab = Prefab("wall building", typeof(WallBuildingCtrl), typeof(UIButton3D), typeof(AudioSource));
		Child(city.wallBuildingPrefab.GetComponent<WallBuildingCtrl>().selectPivotPrefab, "xz_12").AddComponent<Renderer>();
		WallPanel();
	}

	/// <summary>
	/// The wall's panel with its tabs, named as GetTabIndexByUITab reads them: producing defences (the
	/// defences' rows are copies of a prefab with SelectWallArmsItemCtrl), the production queue (rows
	/// with DefingQueueItemCtrl) and the wall's improvement.
	/// </summary>
	static void WallPanel() {
		AbstractManagerPanelCtrl wall = ManagerPanel(typeof(WallManagerCtrl), new[] { "tab wall produce", "tab produce list", "tab improve" },
			typeof(WallDefPrcCtrl), typeof(CityDefingPanelCtrl), typeof(CityImproveTabCtrl));
		WallDefPrcCtrl produce = (WallDefPrcCtrl)wall.allTabCtrls[0];
		produce.selectWallArmyItemPrefab = Prefab("wall defence", typeof(CustomUIListItemContainer), typeof(SelectWallArmsItemCtrl));
		CityDefingPanelCtrl queue = (CityDefingPanelCtrl)wall.allTabCtrls[1];
		queue.defingItemPrefab = Prefab("defence order", typeof(CustomUIListItemContainer), typeof(DefingQueueItemCtrl));
		Drop(produce, "selectWallArmyItemPrefab");
		Drop(queue, "defingItemPrefab");
		Activate(wall);
	}

	/// <summary>
	/// The market panel: its base panel holds the tabs "Tab Buy" and "Tab Sell" (named as the code reads
	/// them), each bringing in its tab's panel, and each tab's rows for food and wood. It is dismissed
	/// as the scene starts, so that the buy tab's Start (which numbers the sliders) has run before the
	/// first reply fills it, as in a scene whose panels start shown; the sell tab starts dismissed.
	/// </summary>
	static void MarketPanel() {
		GameObject root = new GameObject("MarketManagerPanelCtrl");
		root.SetActive(false);
		GameObject panel = Child(root, "panel");
		MarketManagerPanelCtrl market = root.AddComponent<MarketManagerPanelCtrl>();
		market.panel = panel.AddComponent<UIPanel>();
		while (root.transform.childCount > 1) {
			root.transform.GetChild(1).parent = panel.transform;
		}
		Drop(panel.transform, "panel");
		MarketBuyPanelCtrl buy = market.buyPanelCtrl;
		buy.prices = Row<SpriteText>(buy, "price");
		buy.nums = Row<SpriteText>(buy, "num");
		buy.maxs = Row<SpriteText>(buy, "max");
		buy.sliders = Row<UISlider>(buy, "slider");
		buy.icons = Row<SimpleSprite>(buy, "icon");
		MarketSellPanelCtrl sell = market.sellPanelCtrl;
		sell.prices = Row<SpriteText>(sell, "price");
		sell.nums = Row<SpriteText>(sell, "num");
		sell.maxs = Row<SpriteText>(sell, "max");
		sell.sliders = Row<UISlider>(sell, "slider");
		sell.icons = Row<SimpleSprite>(sell, "icon");
		market.allTabs = new[] { Tab(panel, "Tab Buy", buy), Tab(panel, "Tab Sell", sell) };
		sell.gameObject.SetActive(false);
		root.SetActive(true);
		market.panel.Dismiss();
	}

	/// <summary>A tab that brings in the panel of the given tab controller.</summary>
	static UIPanelTab Tab(GameObject parent, string name, Component content) {
		UIPanelTab tab = Child(parent, name).AddComponent<UIPanelTab>();
		tab.panel = content.gameObject.AddComponent<UIPanel>();
		tab.panelManager = null;
		Drop(tab, "panel", "panelManager");
		return tab;
	}

	/// <summary>The food and wood rows' controls of one kind ("price food", "price wood").</summary>
	static T[] Row<T>(Component owner, string name) where T : Component {
		T[] row = new T[2];
		for (int i = 0; i < 2; i++) {
			GameObject go = Child(owner.gameObject, name + (i == 0 ? " food" : " wood"));
			go.AddComponent<Renderer>();
			row[i] = go.AddComponent<T>();
		}
		return row;
	}
}
