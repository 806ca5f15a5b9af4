// The start's scene table, guide part: the new player's help panel in the city (start, skip or end of
// the guide) and the guide's prefab, which the panel and CityManager copy: the hand marker help5 that
// follows what a step points at, and the steps' overlay buttons btn1 to btn10.
using UnityEngine;

public static partial class SceneTable {
	static void Guide(CityManager city) {
		GameObject guide = Prefab("new player help", typeof(NewPlayerHelpManager));
		NewPlayerHelpManager steps = guide.GetComponent<NewPlayerHelpManager>();
		steps.help5.AddComponent<BillboardCtrl>();
		city.newPlayerHelpManager = guide;
		Drop(city, "newPlayerHelpManager");
		Panel("NewPlayerHelpPanel", typeof(NewPlayerHelpPanel));
		NewPlayerHelpPanel panel = (NewPlayerHelpPanel)Object.FindObjectOfType(typeof(NewPlayerHelpPanel));
		panel.helpPrefab = guide;
		Drop(panel.transform.GetChild(0), "helpPrefab");
	}
}
