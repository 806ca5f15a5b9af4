// The start's scene table, the city's ways to the other parts: the player panel, whose toolbar holds the
// 18 button prefabs that PlayerPanelCtrl indexes by its ids (each a list item with a button "btn"), and
// the quick menu. Both are prefabs the city makes copies of.
using System;
using UnityEngine;

public static partial class SceneTable {
	static void Toolbar(CityManager city) {
		city.playerPanelPrefab = PanelPrefab("PlayerPanelCtrl", typeof(PlayerPanelCtrl));
		PlayerPanelCtrl player = city.playerPanelPrefab.GetComponent<PlayerPanelCtrl>();
		player.allBtnsPrefab = new GameObject[18];
		for (int i = 0; i < player.allBtnsPrefab.Length; i++) {
			player.allBtnsPrefab[i] = Prefab("toolbar " + i, typeof(UIListItemContainer));
			Child(player.allBtnsPrefab[i], "btn").AddComponent<UIButton>();
		}
		city.quickMenuPanelPrefab = PanelPrefab("quick menu panel", typeof(QuickMenuPanelCtrl));
		Drop(city, "playerPanelPrefab", "quickMenuPanelPrefab");
	}

	/// <summary>A prefab of a panel controller whose EZ GUI panel is its first child "panel", as Panel builds them, with the audio source its buttons click on.</summary>
	static GameObject PanelPrefab(string name, Type controller) {
		GameObject go = Prefab(name);
		Child(go, "panel").AddComponent<UIPanel>();
		go.AddComponent(controller);
		go.AddComponent<AudioSource>();
		while (go.transform.childCount > 1) {
			go.transform.GetChild(1).parent = go.transform.GetChild(0);
		}
		return go;
	}
}
