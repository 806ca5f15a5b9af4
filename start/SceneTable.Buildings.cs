// The start's scene table, the city's own buildings (scene 2): the resource buildings (house 2, farm 3,
// lumber mill 6 and the second farm 17 and lumber mill 20) with their group names, the storehouse 9, the
// upgrading list, and the panels they open: the crop two-button panel, the crop list, the upgrade panel,
// the speed-up panel and the storehouse's manager panel with its two tabs.
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class SceneTable {
	static void Buildings(CityManager city) {
		city.houseBuildingPrefab_1 = ResBuilding("house building", 2);
		city.foodBuildingPrefab_1 = ResBuilding("food building", 3);
		city.woodBuildingPrefab_1 = ResBuilding("wood building", 6);
		city.foodBuildingPrefab_2 = ResBuilding("food building 2", 17);
		city.woodBuildingPrefab_2 = ResBuilding("wood building 2", 20);
		GameObject storage = Prefab("storage building", typeof(CityStorageBuildingCtrl), typeof(UIButton3D), typeof(AudioSource));
		Child(storage.GetComponent<CityStorageBuildingCtrl>().selectPivotPrefab, "xz_9").AddComponent<Renderer>();
		city.storageBuildingPrefab = storage;
		city.cropPanelPrefab = PanelPrefab("CropPanelCtrl", typeof(CropPanelCtrl));
		city.cityResFunNameHolderPrefab = Prefab("CityResGroupFunNameCtrl", typeof(CityResGroupFunNameCtrl));
		CityResGroupFunNameCtrl groups = city.cityResFunNameHolderPrefab.GetComponent<CityResGroupFunNameCtrl>();
		groups.allName = new[] { "city.res.group.house", "city.res.group.farm", "city.res.group.mill" };
		groups.transformPid = new[] { 2, 3, 6 };
		groups.allDelta = new Vector3[3];
		Child(groups.funNamePrefab, "name").AddComponent<SpriteText>();
		city.cityUpgradingListPanelPrefab = Prefab("CityBuildListPanelCtrl", typeof(CityBuildListPanelCtrl));
		CityBuildListPanelCtrl list = city.cityUpgradingListPanelPrefab.GetComponent<CityBuildListPanelCtrl>();
		list.cbListCompCtrls = new[] { Child(list.contentPanel.gameObject, "row 1").AddComponent<CityBuildListCompCtrl>(),
			Child(list.contentPanel.gameObject, "row 2").AddComponent<CityBuildListCompCtrl>() };
		// The resource buildings find the crop panel by type as they wake, which can be in the frame that
		// builds the scene: the serializer's stand-in for CityManager.cropPanelCtrl goes out of sight at once.
		city.transform.Find("cropPanelCtrl").gameObject.SetActive(false);
		Drop(city, "houseBuildingPrefab_1", "foodBuildingPrefab_1", "woodBuildingPrefab_1", "foodBuildingPrefab_2", "woodBuildingPrefab_2",
			"storageBuildingPrefab", "cropPanelPrefab", "cityUpgradingListPanelPrefab", "cityResFunNameHolderPrefab", "cropPanelCtrl");

		Panel("CityCropTwoBtnUICtrl", typeof(CityCropTwoBtnUICtrl));
		CityCropTwoBtnUICtrl crop = (CityCropTwoBtnUICtrl)Object.FindObjectOfType(typeof(CityCropTwoBtnUICtrl));
		crop.panel = OwnBasePanel(crop);
		GameObject panel = crop.transform.GetChild(0).gameObject;
		crop.leftBtns = new UIButton[6];
		for (int i = 0; i < crop.leftBtns.Length; i++) {
			crop.leftBtns[i] = Child(panel, "crop " + i).AddComponent<UIButton>();
		}
		crop.rightBtns = new[] { Child(panel, "upgrade").AddComponent<UIButton>(), Child(panel, "speed").AddComponent<UIButton>() };
		Panel("CityUpgradePanelCtrl", typeof(CityUpgradePanelCtrl));
		CityUpgradePanelCtrl upgrade = (CityUpgradePanelCtrl)Object.FindObjectOfType(typeof(CityUpgradePanelCtrl));
		upgrade.panel = OwnBasePanel(upgrade);
		Panel("SpeedUpPanelCtrl", typeof(SpeedUpPanelCtrl));
		Child(((SpeedUpPanelCtrl)Object.FindObjectOfType(typeof(SpeedUpPanelCtrl))).itemPrefab, "btn").AddComponent<UIButton>();
		Dismissed(ManagerPanel(typeof(CityStorageManagerCtrl), new[] { "tab my storage", "tab improve" }, typeof(CityStorageMyTabCtrl), typeof(CityImproveTabCtrl)));
		Decor();
	}

	/// <summary>
	/// The city's decor: a bird circling over it (its tweet on its own audio source), and two townsfolk walking a path of four points with
	/// their speech bubbles, whose lines (src/Resources/city/talk_data_zh_CN.txt) the bubble panel shows.
	/// </summary>
	static void Decor() {
		Child(Root("bird", typeof(BirdFlyCtrl), typeof(CharacterController), typeof(AudioSource)), "thebird1").AddComponent<Animation>();
		GameObject path = Root("people path");
		for (int i = 0; i < 4; i++) {
			Child(path, "" + i).transform.position = new Vector3(i % 2 * 10, 0, i / 2 * 10);
		}
		Root("CityTalkDataHolder", typeof(CityTalkDataHolder));
		CityTalkManagerCtrl talk = (CityTalkManagerCtrl)Root("CityTalkManagerCtrl", typeof(CityTalkManagerCtrl)).GetComponent(typeof(CityTalkManagerCtrl));
		talk.allPeoplePrefab = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			GameObject people = Prefab("people " + (i + 1), typeof(CityPeopleMoveSayCtrl), typeof(CharacterController), typeof(Animation));
			CityPeopleMoveSayCtrl say = people.GetComponent<CityPeopleMoveSayCtrl>();
			say.movePathParent = path.transform;
			say.affairsIndex = i + 1;
			say.bubbleBtnPrefab = Prefab("bubble " + (i + 1), typeof(BubbleButtonCtrl), typeof(BillboardCtrl));
			Drop(say, "movePathParent", "bubbleBtnPrefab");
			talk.allPeoplePrefab[i] = people;
		}
	}

	/// <summary>A resource building's prefab, with the select pivot its cell's id names.</summary>
	static GameObject ResBuilding(string name, int pid) {
		GameObject go = Prefab(name, typeof(ResBuildingCtrl), typeof(UIButton3D), typeof(AudioSource));
		Child(go.GetComponent<ResBuildingCtrl>().selectPivotPrefab, "xz_" + pid).AddComponent<Renderer>();
		return go;
	}

	/// <summary>For a panel (as Panel builds it) whose controller names its base panel: the first child "panel".</summary>
	static UIPanel OwnBasePanel(Component ctrl) {
		Transform panel = ctrl.transform.GetChild(0);
		Drop(panel, "panel");
		return panel.GetComponent<UIPanel>();
	}
}
