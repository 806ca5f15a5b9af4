// The start's scene table, the city's panels of the quick menu and the ranks (scene 2): missions, shop,
// ranks, daily sign-in and the prize draw, found by ResourceLoader in the scene, and the quick menu's mission badge (the count of missions done and not yet rewarded, funType 4), with the arrays their
// code indexes and the list item prefabs whose children it finds by name.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class SceneTable {
	static void ShopPanels(CityManager city) {
		GameObject unread = Child(city.quickMenuPanelPrefab.GetComponent<QuickMenuPanelCtrl>().missionQuickBtn.gameObject, "unread");
		unread.AddComponent<UnreadNumTipCtrl>().funType = 4;
		unread.AddComponent<MissionQuickUnreadNumTipCtrl>().funType = 4;
		MissionPanel();
		AbstractManagerPanelCtrl shop = ManagerPanel(typeof(ShopManagerPanelCtrl), new[] { "tab shop", "tab vip", "tab recovery", "tab redeem" },
			typeof(ShopTabCtrl), typeof(VIPTabPanelCtrl), typeof(ShopRecoveryTabCtrl), typeof(ShopRedeemTabCtrl));
		((ShopManagerPanelCtrl)shop).redeemTab = shop.allTabCtrls[3].holdTab;
		Drop(shop.panel, "redeemTab");
		Activate(shop);
		RankPanel();
		SigninPanel();
		LotteryExPanel();
	}

	/// <summary>The mission panel, its two tabs sharing one detail prefab with six reward slots in three rows and the icon prefab they fill.</summary>
	static void MissionPanel() {
		AbstractManagerPanelCtrl missions = ManagerPanel(typeof(MissionManagerPanelCtrl), new[] { "tab main", "tab diary" },
			typeof(MissionMainTabCtrl), typeof(MissionDiaryTabCtrl));
		missions.name = "mission manager panel(Clone)";
		MissionContentListItemCtrl content = Prefab("mission content", typeof(CustomUIListItemContainer), typeof(MissionContentListItemCtrl))
			.GetComponent<MissionContentListItemCtrl>();
		content.pos = new Transform[6];
		content.hideTran = new Transform[3];
		for (int i = 0; i < content.pos.Length; i++) {
			if (i % 2 == 0) {
				content.hideTran[i / 2] = Child(content.gameObject, "rewards " + i / 2).transform;
			}
			content.pos[i] = Child(content.hideTran[i / 2].gameObject, "reward " + i).transform;
		}
		Child(content.resIconPrefab, "count").AddComponent<SpriteText>();
		Child(content.resIconPrefab, "item icon").AddComponent<SimpleSprite>();
		((MissionMainTabCtrl)missions.allTabCtrls[0]).missContentPrefab = content.gameObject;
		((MissionDiaryTabCtrl)missions.allTabCtrls[1]).missContentPrefab = content.gameObject;
		Drop(missions.allTabCtrls[0], "missContentPrefab");
		Drop(missions.allTabCtrls[1], "missContentPrefab");
		Activate(missions);
	}

	/// <summary>
	/// The rank panel: each tab's ten rows, a page, placed in its insert points; the PVP tab's three
	/// periods and the mini-game tab's three games as toggles off / on / closed.
	/// </summary>
	static void RankPanel() {
		AbstractManagerPanelCtrl rank = ManagerPanel(typeof(RankManagerPanelCtrl), new[] { "tab player rank", "tab league rank", "tab pvp rank", "tab sgame rank", "tab fightingCapacity rank" },
			typeof(PlayerRankTabCtrl), typeof(LeagueRankTabCtrl), typeof(PvpRankTabCtrl), typeof(SgameRankTabCtrl), typeof(FightingCapacityRankTabCtrl));
		foreach (AbstractTabPanelCtrl tab in rank.allTabCtrls) {
			Transform[] rows = new Transform[10];
			for (int i = 0; i < rows.Length; i++) {
				rows[i] = Child(tab.gameObject, "row " + (i + 1)).transform;
			}
			tab.GetType().GetField("insertPoint").SetValue(tab, rows);
			if (tab is PvpRankTabCtrl || tab is SgameRankTabCtrl) {
				CustomUIToggle[] types = new CustomUIToggle[3];
				for (int i = 0; i < types.Length; i++) {
					types[i] = Child(tab.gameObject, "type " + i).AddComponent<CustomUIToggle>();
					types[i].stateNames = new[] { "off", "on", "closed" };
				}
				tab.GetType().GetField("allTypeBtns").SetValue(tab, types);
			}
		}
		Activate(rank);
	}

	/// <summary>The sign-in panel: five reward slots, each in its own holder with its mark, and the sign button, which calls SignUIControl as the editor set it.</summary>
	static void SigninPanel() {
		SigninPanelCtrl signin = (SigninPanelCtrl)Hidden("SigninPanelCtrl", typeof(SigninPanelCtrl));
		GameObject panel = signin.transform.GetChild(0).gameObject;
		signin.signRwards = new UIStateToggleBtn[5];
		signin.getRewards = new MeshRenderer[5];
		for (int i = 0; i < 5; i++) {
			GameObject slot = Child(Child(panel, "rewards"), "reward " + i);
			signin.signRwards[i] = Child(slot, "item").AddComponent<UIStateToggleBtn>();
			signin.getRewards[i] = Child(slot, "got").AddComponent<MeshRenderer>();
		}
		SignUIControl sign = signin.gameObject.AddComponent<SignUIControl>();
		sign.signToggleBtn = signin.signToggleBtn;
		Drop(sign, "signToggleBtn");
		signin.signToggleBtn.scriptWithMethodToInvoke = sign;
		signin.signToggleBtn.methodToInvoke = "OnPressSigninBtn";
		Wake(signin);
	}

	/// <summary>The prize draw: its start and refresh buttons each in a holder the code hides, and the two corners of the 2x4 prize grid.</summary>
	static void LotteryExPanel() {
		LotteryExPanelCtrl lottery = (LotteryExPanelCtrl)Hidden("LotteryExPanelCtrl", typeof(LotteryExPanelCtrl));
		GameObject panel = lottery.transform.GetChild(0).gameObject;
		lottery.startBtn = Child(Child(panel, "start"), "startBtn").AddComponent<UIButton>();
		lottery.refreshBtn = Child(Child(panel, "refresh"), "refreshBtn").AddComponent<UIButton>();
		Drop(panel.transform, "startBtn", "refreshBtn");
		lottery.itemsPosition = new[] { Child(panel, "first").transform, Child(panel, "last").transform };
		lottery.itemsPosition[1].localPosition = new Vector3(300f, -160f, 0f);
		Wake(lottery);
	}

	/// <summary>
	/// The PVP battle's draw that its report opens (scene 11): the panel, its five cards beside it (card i
	/// shows prize i; each has its path, which a ruled-out card closes), the middle effect, and
	/// LotteryInfo, which finds the cards when it wakes. The back button stays hidden until a card is picked.
	/// </summary>
	static void LotteryPanel() {
		LotteryPanelCtrl lottery = (LotteryPanelCtrl)Hidden("LotteryPanelCtrl", typeof(LotteryPanelCtrl));
		lottery.backBtn.transform.localScale = Vector3.zero;
		for (int i = 0; i < 5; i++) {
			GameObject card = Child(lottery.gameObject, "card " + i);
			card.AddComponent<LotteryItemCtrl>().id = i;
			card.GetComponent<LotteryItemCtrl>().path.AddComponent<Path>();
		}
		Child(lottery.gameObject, "path middle").AddComponent<PathMiddle>();
		Wake(lottery);
		Root("LotteryInfo", typeof(LotteryInfo));
	}

	/// <summary>A panel controller as Panel builds it, still asleep so that the table can set its fields first.</summary>
	static Component Hidden(string name, Type controller) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		GameObject panel = Child(go, "panel");
		panel.AddComponent<UIPanel>();
		Component ctrl = go.AddComponent(controller);
		while (go.transform.childCount > 1) {
			go.transform.GetChild(1).parent = panel.transform;
		}
		return ctrl;
	}

	/// <summary>Wakes a panel that Hidden built, its EZ GUI panel dismissed until shown.</summary>
	static void Wake(Component ctrl) {
		ctrl.transform.GetChild(0).gameObject.SetActive(false);
		ctrl.gameObject.SetActive(true);
	}
}
