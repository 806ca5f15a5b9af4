// The start's scene table, world-map part: scene 17, the world map, which no code of the game loads (the
// console's `load 17` plays it). The detail holder and the search panel first, as the others find them
// when they wake; the two city details; the search toolbar and the map's toolbar; MapManager with the
// main camera on its pivot, looking down on the page in view, and the page prefab: MapPanelCtrl, whose
// area holds the nine seats qeng_1.. and the ground that a drag pages on (a collider on layer 12), and the
// touchable city (CityInfoCtrl) with its icon, its ring (roundLight) and own-city mark (txSelf) off until
// the code lights them. The page prefab is turned round, so that its "left", where the next pages go, is
// the way the camera moves to them.
using UnityEngine;

public static partial class SceneTable {
	static void WorldMap() {
		Root("MapCityDetailHolder", typeof(MapCityDetailHolder));
		MapSearchPanelCtrl search = (MapSearchPanelCtrl)PanelOn("MapSearchPanelCtrl", typeof(MapSearchPanelCtrl), "panel");
		search.cityLordPrefab = Row("lord", typeof(MapSearchLordItemCtrl));
		Drop(search.transform.GetChild(0), "cityLordPrefab");
		PanelOn("MyCityDetailCtrl", typeof(MyCityDetailCtrl), "panel");
		PanelOn("OtherCityDetailCtrl", typeof(OtherCityDetailCtrl), "panel");
		Root("MapSearchToolbarCtrl", typeof(MapSearchToolbarCtrl));
		Root("MapToolbarlCtrl", typeof(MapToolbarlCtrl));
		Panel("WaitPanelCtrl", typeof(WaitPanelCtrl));

		MapManager map = (MapManager)Root("MapManager", typeof(MapManager)).GetComponent(typeof(MapManager));
		Transform camera = MainCamera().transform;
		camera.parent = map.camPivot;
		camera.localPosition = new Vector3(0f, 40f, 0f);
		camera.rotation = Quaternion.Euler(90f, 0f, 0f);
		GameObject page = Prefab("map panel", typeof(MapPanelCtrl));
		page.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		MapPanelCtrl panel = page.GetComponent<MapPanelCtrl>();
		panel.areaPrefab = Prefab("area", typeof(BoxCollider));
		panel.areaPrefab.layer = 12;
		panel.areaPrefab.GetComponent<BoxCollider>().size = new Vector3(60f, 1f, 40f);
		for (int i = 0; i < 9; i++) {
			Child(panel.areaPrefab, "qeng_" + (i + 1)).transform.localPosition = new Vector3(i % 3 * 18f - 18f, 0f, 12f - i / 3 * 12f);
		}
		panel.cityPrefab = Prefab("city", typeof(UIButton3D), typeof(CityInfoCtrl));
		CityInfoCtrl city = panel.cityPrefab.GetComponent<CityInfoCtrl>();
		city.roundLight.renderer.enabled = city.txSelf.renderer.enabled = false;
		city.iconPrefab = Prefab("city icon", typeof(BillboardCtrl), typeof(UIButton));
		Child(city.iconPrefab, "name").AddComponent<SpriteText>();
		Child(city.iconPrefab, "icon").AddComponent<Renderer>().gameObject.AddComponent<SimpleSprite>();
		Drop(city, "iconPrefab");
		Drop(panel, "areaPrefab", "cityPrefab");
		map.panelPrefab = page;
		Drop(map, "panelPrefab");
	}
}
