using UnityEngine;

/// <summary>
/// Sits on a tab panel that holds scroll lists. Each time the tab panel becomes active again its
/// lists lay out and clip their items anew, so items of a list never show outside its viewing
/// area after the tab was switched away and back.
/// </summary>
public class TablePanelClipOverlay : MonoBehaviour {
	void OnEnable() {
		UIScrollList[] lists = GetComponentsInChildren<UIScrollList>(true);
		for (int i = 0; i < lists.Length; i++) {
			lists[i].RepositionItems();
		}
	}
}
