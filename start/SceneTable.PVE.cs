// The start's scene table, campaign part: the campaign map's own panels (scene 3: the chapter list,
// the gate intro, the expedition panel with its army and general rows), with the objects the code
// there finds by name or type.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class SceneTable {
	/// <summary>The campaign map's panels, beside PVEMapManager (SceneTable.City.cs case 3).</summary>
	static void CampaignMap() {
		Panel("TipBoxCtrl", typeof(TipBoxCtrl));
		Panel("ConfirmBoxCtrl", typeof(ConfirmBoxCtrl));
		Panel("GateIntroCtrl", typeof(GateIntroCtrl));
		PVEChapterCtrl chapters = (PVEChapterCtrl)Root("PVEChapterCtrl", typeof(PVEChapterCtrl)).GetComponent(typeof(PVEChapterCtrl));
		chapters.chapterPrefab = Prefab("chapter", typeof(UIListItemContainer));
		GameObject btn = Child(chapters.chapterPrefab, "btn");
		btn.AddComponent<UIButton>();
		Child(btn, "active");
		Drop(chapters, "chapterPrefab");
		ExpPanelCtrl exp = (ExpPanelCtrl)PanelOn("ExpPanelCtrl", typeof(ExpPanelCtrl), "mailPanel");
		exp.expArmyPrefab = Row("exp army", typeof(ExpArmyInfoCtrl));
		exp.expGeneralPrefab = Row("exp general", typeof(ExpGeneralsItemCtrl));
		Drop(exp, "expArmyPrefab", "expGeneralPrefab");
	}

	/// <summary>The city's campaign task button (a prefab CityManager copies: the button on its dismissed panel) and the task panel.</summary>
	static void CampaignTasks(CityManager city) {
		PVETaskBtnCtrl btn = (PVETaskBtnCtrl)Prefab("PVETaskBtnCtrl", typeof(PVETaskBtnCtrl)).GetComponent(typeof(PVETaskBtnCtrl));
		btn.btn.transform.parent = btn.contentPanel.transform;
		btn.contentPanel.gameObject.SetActive(false);
		city.pveTaskBtnPrefab = btn.gameObject;
		Drop(city, "pveTaskBtnPrefab");
		PanelOn("PVETaskCtrl", typeof(PVETaskCtrl), "contentPanel");
	}

	/// <summary>A list row prefab: its container and the row's controller, joined as the editor saves them.</summary>
	static GameObject Row(string name, Type controller) {
		GameObject row = Prefab(name, typeof(CustomUIListItemContainer), controller);
		row.GetComponent<CustomUIListItemContainer>().abstractCommonListItemCtrl = (AbstractCommonListItemCtrl)row.GetComponent(controller);
		return row;
	}

	/// <summary>A panel (see Panel) whose controller names its EZ GUI panel by a field: the field holds "panel".</summary>
	static Component PanelOn(string name, Type controller, string field) {
		Panel(name, controller);
		Component ctrl = (Component)Object.FindObjectOfType(controller);
		GameObject panel = ctrl.transform.GetChild(0).gameObject;
		controller.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ctrl, panel.GetComponent<UIPanel>());
		Drop(panel.transform, field);
		return ctrl;
	}
}
