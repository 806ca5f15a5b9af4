// The start's scene table, league part: the league list and create panels (in the scenes whose buttons
// open them: the city 2, the campaign map 3 and the league map 15), and scene 15, the league map:
// LeagueMapManager with the city slots pos_all/pos_0.. that it fills, the toolbar with its ten buttons,
// the league's panels (manage with its five tabs, city details, presents, opposition and conquest),
// the panels its toolbar opens as the city's does (garrison, mail, ranks, league list, PVP with its
// scouting and expedition, reports), and the multi-player PVE building. The league toolbar opens the
// list without showing it first, so its tab wakes as the scene starts: the list shows for the first frame.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class SceneTable {
	/// <summary>The league list panel (rows copies of a prefab, one radio group) and the create panel.</summary>
	static void LeagueListPanels() {
		AbstractManagerPanelCtrl list = ManagerPanel(typeof(LeagueListManagePanelCtrl), new[] { "tab list" }, typeof(LeagueListTabCtrl));
		LeagueListTabCtrl tab = (LeagueListTabCtrl)list.allTabCtrls[0];
		GameObject row = Prefab("league row", typeof(CustomUIListItemContainer), typeof(LeagueListItemCtrl));
		row.GetComponent<LeagueListItemCtrl>().bgBtn.radioGroup = 11;
		tab.itemPrefab = row;
		Drop(tab, "itemPrefab");
		tab.detailCtrl.rBtns = Buttons(tab.detailCtrl.gameObject, "create", "join", "enter");
		Activate(list);
		AbstractManagerPanelCtrl create = ManagerPanel(typeof(LeagueCreateManagerCtrl), new[] { "create tab" }, typeof(LeagueCreateTabCtrl));
		LeagueCreateTabCtrl form = (LeagueCreateTabCtrl)create.allTabCtrls[0];
		form.leagueCreateManagerCtrl = (LeagueCreateManagerCtrl)create;
		Drop(form, "leagueCreateManagerCtrl");
		form.requreConditonComp = new IconAndContentCompCtrl[3];
		form.requreConditonColon = new SpriteText[3];
		for (int i = 0; i < 3; i++) {
			GameObject condition = Child(form.gameObject, "condition " + i);
			form.requreConditonComp[i] = condition.AddComponent<IconAndContentCompCtrl>();
			form.requreConditonColon[i] = Child(condition, "colon").AddComponent<SpriteText>();
		}
		Activate(create);
	}

	/// <summary>Scene 15, the league map.</summary>
	static void LeagueMap() {
		LeagueMapManager map = (LeagueMapManager)Root("LeagueMapManager", typeof(LeagueMapManager)).GetComponent(typeof(LeagueMapManager));
		map.camera = MainCamera();
		GameObject slot = Prefab("league city", typeof(LeagueCityPersonCtrl), typeof(UIButton3D));
		LeagueCityPersonCtrl person = slot.GetComponent<LeagueCityPersonCtrl>();
		person.pressedBtn = slot.GetComponent<UIButton3D>();
		person.funNamePrefab = Prefab("city name", typeof(LeagueFuncBuildingNamePanel));
		Drop(person, "pressedBtn", "funNamePrefab");
		map.gameCityPrefab = slot;
		map.battleWarningDataHolderPrefab = Prefab("battle warning", typeof(BattleWarningDataHolderCtrl));
		Drop(map, "gameCityPrefab", "battleWarningDataHolderPrefab");
		Root("PinchCamera", typeof(PinchCamera));
		Root("CityStyleCtrl", typeof(CityStyleCtrl));
		GameObject slots = new GameObject("pos_all");
		for (int i = 0; i < 10; i++) {
			Child(slots, "pos_" + i);
		}
		Root("LeagueMutiPVE", typeof(UIButton3D), typeof(LeagueMutiPVECtrl));
		Panel("WaitPanelCtrl", typeof(WaitPanelCtrl));
		Panel("ActionPointTipPanelCtrl", typeof(ActionPointTipPanelCtrl));
		Panel("ChatLastMsgPanelCtrl", typeof(ChatLastMsgPanelCtrl));
		Panel("BattleWarningBtnPanelCtrl", typeof(BattleWarningBtnPanelCtrl));
		Panel("LeagueMyLeagueBtnCtrl", typeof(LeagueMyLeagueBtnCtrl));
		Panel("LeagueCityDetailPanelCtrl", typeof(LeagueCityDetailPanelCtrl));
		Panel("LeagueToolbarCtrl", typeof(LeagueToolbarCtrl));
		LeagueToolbarCtrl toolbar = (LeagueToolbarCtrl)Object.FindObjectOfType(typeof(LeagueToolbarCtrl));
		toolbar.gameObject.AddComponent<AudioSource>();
		((Component)Object.FindObjectOfType(typeof(LeagueMyLeagueBtnCtrl))).gameObject.AddComponent<AudioSource>();
		toolbar.allBtnsPrefab = new GameObject[10];
		for (int i = 0; i < 10; i++) {
			toolbar.allBtnsPrefab[i] = Prefab("toolbar " + i, typeof(UIListItemContainer));
			Child(toolbar.allBtnsPrefab[i], "btn").AddComponent<UIButton>();
		}
		LeagueListPanels();
		AbstractManagerPanelCtrl list = (AbstractManagerPanelCtrl)Object.FindObjectOfType(typeof(LeagueListManagePanelCtrl));
		list.panel.gameObject.SetActive(true);
		list.panel.gameObject.AddComponent<ShownForOneFrame>();
		LeagueManagePanel();
		AbstractManagerPanelCtrl present = ManagerPanel(typeof(LeaguePresentManagerPanelCtrl), new[] { "present tab" }, typeof(LeaguePresentTabCtrl));
		present.gameObject.SetActive(true);
		present.panel.gameObject.AddComponent<ShownForOneFrame>();
		AbstractManagerPanelCtrl oppose = ManagerPanel(typeof(LeagueOpposeManagerCtrl), new[] { "tab oppose", "tab conquer" },
			typeof(LeagueOpposeTabCtrl), typeof(LeagueConquerTabCtrl));
		((LeagueOpposeTabCtrl)oppose.allTabCtrls[0]).insertPoint = Points(oppose.allTabCtrls[0].gameObject, "row ", 5);
		((LeagueConquerTabCtrl)oppose.allTabCtrls[1]).insertPoint = Points(oppose.allTabCtrls[1].gameObject, "row ", 5);
		Activate(oppose);
		GarrisonPanel();
		ScoutPanels();
		RankPanel();
		PVPPanel();
		ExpeditionPanel();
		PanelOn("ReportHistoryPanelCtrl", typeof(ReportHistoryPanelCtrl), "contentPanel");
	}

	/// <summary>
	/// The manage panel, whose tabs the code makes from a prefab under the five tab points as the
	/// player's post allows; the five tab controllers in the order of LeagueManageFunction.
	/// </summary>
	static void LeagueManagePanel() {
		AbstractManagerPanelCtrl manager = ManagerPanel(typeof(LeagueManagePanelCtrl), new[] { "base", "member", "apply", "invite", "event" },
			typeof(LeagueManageBaseInfoPanelCtrl), typeof(LeagueManageMemberPanelCtrl), typeof(LeagueManageApplicantPanelCtrl),
			typeof(LeagueManageInvitePanelCtrl), typeof(LeagueManageEventPanelCtrl));
		LeagueManagePanelCtrl manage = (LeagueManagePanelCtrl)manager;
		Object.Destroy(manager.panel.transform.Find("tabs").gameObject);
		manage.allTabPoint = Points(manager.panel.gameObject, "tab point ", 5);
		foreach (AbstractTabPanelCtrl tab in manager.allTabCtrls) {
			tab.holdTab = null;
		}
		((LeagueManageBaseInfoPanelCtrl)manager.allTabCtrls[0]).btnPos = Buttons(manager.allTabCtrls[0].gameObject, "btn 0", "btn 1");
		((LeagueManageMemberPanelCtrl)manager.allTabCtrls[1]).btnPos = Buttons(manager.allTabCtrls[1].gameObject, "0", "1");
		manage.uiTabPrefab = Prefab("manage tab", typeof(UIPanelTab));
		Drop(manager.panel, "uiTabPrefab");
		Activate(manager);
	}

	/// <summary>
	/// The presents panel, which the game makes on demand, opens before the reply that fills its tab
	/// comes, as a fresh copy of its prefab starts shown and its tab wakes on the next frame. Built
	/// with the scene, it is shown for the first frame (its tab wakes) and then hidden until opened.
	/// </summary>
	class ShownForOneFrame : MonoBehaviour {
		void LateUpdate() {
			gameObject.SetActive(false);
			Destroy(this);
		}
	}

	static Transform[] Points(GameObject parent, string prefix, int count) {
		Transform[] points = new Transform[count];
		for (int i = 0; i < count; i++) {
			points[i] = Child(parent, prefix + i).transform;
		}
		return points;
	}

	static UIButton[] Buttons(GameObject parent, params string[] names) {
		return Array.ConvertAll(names, name => Child(parent, name).AddComponent<UIButton>());
	}
}
