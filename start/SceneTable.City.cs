// The start's scene table, city part: scene 2 (the city: CityManager, its buildings, the government
// panel with the server list) and scene 3 (the campaign map: PVEMapManager), with the objects the code
// there finds by name or type. A prefab is an object under the inactive root "prefabs": its copies
// come to life, the prefab itself does not.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class SceneTable {
	static GameObject prefabs;

	static partial void City(int index) {
		prefabs = new GameObject("prefabs");
		prefabs.SetActive(false);
		switch (index) {
		case 2:
			CityManager city = (CityManager)Root("CityManager", typeof(CityManager)).GetComponent(typeof(CityManager));
			GameObject gov = Prefab("gov building", typeof(GovBuildingCtrl), typeof(UIButton3D), typeof(AudioSource));
			Child(gov.GetComponent<GovBuildingCtrl>().selectPivotPrefab, "xz_1").AddComponent<Renderer>();
			city.govBuildingPrefab = gov;
			city.camera = MainCamera();
			Toolbar(city);
			Buildings(city);
			Root("TimeManager", typeof(TimeManager));
			Root("PinchCamera", typeof(PinchCamera));
			Root("SmallGameCountDownPanel", typeof(SmallGameCountDownPanel));
			Root("CityStyleCtrl", typeof(CityStyleCtrl));
			Cells("pos", "pos_", 22);
			Panel("WaitPanelCtrl", typeof(WaitPanelCtrl));
			TwoButtons();
			GovPanel();
			Map();
			GeneralPanel();
			Messaging(city);
			Gov(city);
			CampaignTasks(city);
			Explore();
			Army(city);
			ShopPanels(city);
			LeagueListPanels();
			MiniGameHall(city);
			PVPPanel();
			ArenaPanels();
			Guide(city);
			break;
		case 3:
			PVEMapManager map = (PVEMapManager)Root("PVEMapManager", typeof(PVEMapManager)).GetComponent(typeof(PVEMapManager));
			map.camera = MainCamera();
			Child(map.gateScoreBarPrefab, "bar").AddComponent<UIProgressBar>();
			Panel("PVEToolbarCtrl", typeof(PVEToolbarCtrl));
			PVEToolbarCtrl toolbar = (PVEToolbarCtrl)Object.FindObjectOfType(typeof(PVEToolbarCtrl));
			toolbar.gameObject.AddComponent<AudioSource>();
			toolbar.contentPanel = toolbar.transform.GetChild(0).GetComponent<UIPanel>();
			Drop(toolbar.transform.GetChild(0), "contentPanel");
			Root("PinchCamera", typeof(PinchCamera));
			Panel("WaitPanelCtrl", typeof(WaitPanelCtrl));
			Cells("pos_all", "pos_", 3);
			foreach (Transform gate in Cells("up_all", "", 3).transform) {
				Child(gate.gameObject, "up").AddComponent<Renderer>();
			}
			for (int i = 1; i <= 3; i++) {
				Root("city_" + i, typeof(Renderer));
			}
			Child(new GameObject("tx_guild"), "tx_up");
			Cells("yun_pvemap2", "", 1);
			CampaignMap();
			LeagueListPanels();
			break;
		case 15:
			LeagueMap();
			MessagingPanels();
			break;
		case 4: case 5: case 6: case 7: case 8: case 9: case 10:
			PVEBattle();
			break;
		case 11:
			PVPBattle();
			break;
		case 16:
			Root("GuideCtrl", typeof(GuideCtrl));
			break;
		case 17:
			WorldMap();
			break;
		}
	}

	/// <summary>
	/// The commander registration panel of the login gate (scenes 0 and 1), with four avatars, each an
	/// icon and its radio button in one group.
	/// </summary>
	static void RegisterPanel() {
		Panel("RegisterPanelCtrl", typeof(RegisterPanelCtrl));
		RegisterPanelCtrl reg = (RegisterPanelCtrl)Object.FindObjectOfType(typeof(RegisterPanelCtrl));
		GameObject avatars = Child(reg.transform.GetChild(0).gameObject, "avatars");
		reg.avatars = new SimpleSprite[4];
		reg.avatarSelectors = new UIRadioBtn[4];
		for (int i = 0; i < 4; i++) {
			GameObject avatar = Child(avatars, "avatar " + (i + 1));
			avatar.AddComponent<Renderer>();
			reg.avatars[i] = avatar.AddComponent<SimpleSprite>();
			reg.avatarSelectors[i] = avatar.AddComponent<UIRadioBtn>();
		}
	}

	/// <summary>The panel that a pressed building shows: its name, a manage button (left) and upgrade/speed buttons (right).</summary>
	static void TwoButtons() {
		Panel("city Two Btns Panel(Clone)", typeof(CityTwoBtnUICtrl));
		CityTwoBtnUICtrl ctrl = (CityTwoBtnUICtrl)Object.FindObjectOfType(typeof(CityTwoBtnUICtrl));
		GameObject panel = ctrl.transform.GetChild(0).gameObject;
		ctrl.leftBtns = new[] { Child(panel, "manage").AddComponent<UIButton>() };
		ctrl.rightBtns = new[] { Child(panel, "upgrade").AddComponent<UIButton>(), Child(panel, "speed").AddComponent<UIButton>() };
	}

	/// <summary>
	/// The government panel with its tabs, named as GetTabIndexByUITab reads them. The info tab's list
	/// holds the city info item and gets the current channel's account item (attachPrefabs[0], AccountItem)
	/// on its first showing; WSAccInfoUI's switch account finds SendBindEmail. The server tab's rows are
	/// copies of a prefab with ServerListItemCtrl, one radio group.
	/// </summary>
	static void GovPanel() {
		AbstractManagerPanelCtrl gov = ManagerPanel(typeof(GovManagerPanelCtrl), new[] { "Info Tab", "Slave Tab", "server tab" },
			typeof(CityInfoPanelCtrl), typeof(SlaveTabPanelCtrl), typeof(ServerSelectTabPanelCtrl));
		CityInfoPanelCtrl info = (CityInfoPanelCtrl)gov.allTabCtrls[0];
		info.soundCtrls = new[] { Child(info.gameObject, "sound on").AddComponent<SoundItemCompCtrl>(), Child(info.gameObject, "sound off").AddComponent<SoundItemCompCtrl>() };
		info.contentScrollList.AddItem(Child(info.contentScrollList.gameObject, "city info").AddComponent<UIListItemContainer>());
		info.attachPrefabs = new[] { Prefab("account item", typeof(CustomUIListItemContainer), AccountItem()) };
		Root("SendBindEmail", typeof(SendBindEmail));
		GameObject row = Prefab("server row", typeof(CustomUIListItemContainer), typeof(ServerListItemCtrl));
		row.GetComponent<ServerListItemCtrl>().btn.radioGroup = 2;
		((ServerSelectTabPanelCtrl)gov.allTabCtrls[2]).serverListPrefab = row;
		Drop(gov.allTabCtrls[2], "serverListPrefab");
		Activate(gov);
	}

	/// <summary>The generals' panel, which the city preloads, with its eight tabs.</summary>
	static void GeneralPanel() {
		AbstractManagerPanelCtrl generals = ManagerPanel(typeof(GeneralManagerPanelCtrl),
			new[] { "tab search", "tab recruit", "tab my", "tab treat", "tab improve", "tab function", "tab jiangjunfu", "tab junjichu" },
			typeof(GeneralSearchTabCtrl), typeof(GeneralRecruitPanelCtrl), typeof(GeneralMyPanelCtrl), typeof(GeneralTreatPanelCtrl),
			typeof(CityImproveTabCtrl), typeof(GeneralFunctionTabCtrl), typeof(GeneralJiangJunFuTabCtrl), typeof(GeneralJunJiChuTabCtrl));
		GeneralSearchTabCtrl search = (GeneralSearchTabCtrl)generals.allTabCtrls[0];
		search.conditionDescs = new[] { Child(search.gameObject, "condition 1").AddComponent<SpriteText>(), Child(search.gameObject, "condition 2").AddComponent<SpriteText>() };
		GeneralCostItemCtrl cost = Prefab("general cost", typeof(CustomUIListItemContainer), typeof(GeneralCostItemCtrl)).GetComponent<GeneralCostItemCtrl>();
		cost.iconCompCtrl = new[] { Child(cost.gameObject, "gold").AddComponent<IconAndContentCompCtrl>(), Child(cost.gameObject, "cash").AddComponent<IconAndContentCompCtrl>() };
		((GeneralRecruitPanelCtrl)generals.allTabCtrls[1]).generalCostListItemPrefab = cost.gameObject;
		Drop(generals.allTabCtrls[1], "generalCostListItemPrefab");
		GenFunctionItemCtrl function = Prefab("general function", typeof(CustomUIListItemContainer), typeof(GenFunctionItemCtrl)).GetComponent<GenFunctionItemCtrl>();
		function.stateTrans = new[] { Child(function.gameObject, "empty").transform, Child(function.gameObject, "held").transform };
		((GeneralFunctionTabCtrl)generals.allTabCtrls[5]).functionPrefab = function.gameObject;
		Drop(generals.allTabCtrls[5], "functionPrefab");
		Dismissed(generals);
	}

	/// <summary>
	/// A manager panel (inactive until Activate) whose base panel holds its tabs and, for each, the
	/// content panel with its tab controller.
	/// </summary>
	static AbstractManagerPanelCtrl ManagerPanel(Type type, string[] names, params Type[] types) {
		GameObject root = new GameObject(type.Name);
		root.SetActive(false);
		GameObject panel = Child(root, "panel");
		AbstractManagerPanelCtrl manager = (AbstractManagerPanelCtrl)root.AddComponent(type);
		manager.panel = panel.AddComponent<UIPanel>();
		while (root.transform.childCount > 1) {
			root.transform.GetChild(1).parent = panel.transform;
		}
		Drop(panel.transform, "panel");
		GameObject tabs = Child(panel, "tabs");
		manager.allTabCtrls = new AbstractTabPanelCtrl[types.Length];
		for (int i = 0; i < types.Length; i++) {
			GameObject content = Child(panel, types[i].Name);
			UIPanelTab tab = Child(tabs, names[i]).AddComponent<UIPanelTab>();
			tab.panel = content.AddComponent<UIPanel>();
			tab.panelManager = null;
			AbstractTabPanelCtrl ctrl = (AbstractTabPanelCtrl)content.AddComponent(types[i]);
			ctrl.managerPanelCtrl = manager;
			ctrl.holdTab = tab;
			manager.allTabCtrls[i] = ctrl;
			Drop(tab, "panel", "panelManager");
			Drop(ctrl, "holdTab");
		}
		return manager;
	}

	/// <summary>Wakes a manager panel and its tabs, then hides its base panel until it is shown.</summary>
	static void Activate(AbstractManagerPanelCtrl manager) {
		manager.gameObject.SetActive(true);
		manager.panel.gameObject.SetActive(false);
	}

	/// <summary>The main camera, whose animation flies it over the scene.</summary>
	static Camera MainCamera() {
		GameObject go = Root("Main Camera", typeof(Camera), typeof(Animation));
		go.tag = "MainCamera";
		return go.GetComponent<Camera>();
	}

	/// <summary>A prefab holding the given controllers, kept under the inactive root "prefabs".</summary>
	static GameObject Prefab(string name, params Type[] controllers) {
		GameObject go = Child(prefabs, name);
		foreach (Type type in controllers) {
			go.AddComponent(type);
		}
		return go;
	}

	/// <summary>Drops the stand-ins that the editor's serializer made for fields the table then set.</summary>
	static void Drop(Component owner, params string[] names) {
		foreach (string name in names) {
			Transform t = owner.transform.Find(name);
			if (t != null) {
				Object.Destroy(t.gameObject);
			}
		}
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>A root object with children named prefix + 1..count, the cells the code places things in.</summary>
	static GameObject Cells(string name, string prefix, int count) {
		GameObject root = new GameObject(name);
		for (int i = 1; i <= count; i++) {
			Child(root, prefix + i);
		}
		return root;
	}
}
