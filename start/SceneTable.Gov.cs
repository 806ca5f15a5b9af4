// The start's scene table, government part (scene 2): what the government panel's info tab, the
// market and the wall find in the city.
using UnityEngine;

public static partial class SceneTable {
	/// <summary>
	/// The city's own player panel is the one CityManager makes from its prefab (the rename updates the
	/// panel that PlayerPanelCtrl.GetInstance finds), so the serializer's stand-in for the field goes.
	/// </summary>
	static void Gov(CityManager city) {
		Drop(city, "playerPanelCtrl");
	}
}
