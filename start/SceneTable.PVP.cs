// The start's scene table, PVP part: the PVP panel (PVPManagerPanelCtrl, which the city's player panel's
// toolbar and the league map's toolbar open: three rank tabs, five rank rows, the two lists of cities near the player and the list of
// enemies, each row a player item with its select toggle; its attack button opens the city's expedition
// panel, SceneTable.PVE.cs).
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class SceneTable {
	static void PVPPanel() {
		Panel("PVPManagerPanelCtrl", typeof(PVPManagerPanelCtrl));
		PVPManagerPanelCtrl pvp = (PVPManagerPanelCtrl)Object.FindObjectOfType(typeof(PVPManagerPanelCtrl));
		GameObject panel = pvp.transform.GetChild(0).gameObject;
		pvp.heroRankTabBtns = new CustomUIToggle[3];
		pvp.heroRankChangeColorBtn.stateNames = new[] { "all", "month", "week" };
		for (int i = 0; i < 3; i++) {
			pvp.heroRankTabBtns[i] = Child(panel, "rank tab " + i).AddComponent<CustomUIToggle>();
			pvp.heroRankTabBtns[i].stateNames = new[] { "off", "on", "close" };
		}
		pvp.heroRankItemComps = new HeroRankItemComp[5];
		for (int i = 0; i < 5; i++) {
			pvp.heroRankItemComps[i] = Child(panel, "rank row " + (i + 1)).AddComponent<HeroRankItemComp>();
		}
		pvp.nearAtkScrolls = new[] { Child(panel, "near 1").AddComponent<CustomUIScrollList>(), Child(panel, "near 2").AddComponent<CustomUIScrollList>() };
		pvp.nearAtkItemPrefab = Row("near city", typeof(NearAttListItemCtrl));
		NearAttListItemCtrl near = pvp.nearAtkItemPrefab.GetComponent<NearAttListItemCtrl>();
		PlayerItem(near.nearAttItemCompCtrl.playerItemCompCtrl, near);
		pvp.playerItemPrefab = Row("enemy", typeof(PlayerListItemCtrl));
		PlayerListItemCtrl enemy = pvp.playerItemPrefab.GetComponent<PlayerListItemCtrl>();
		PlayerItem(enemy.playerItemCompCtrl, enemy);
		Drop(panel.transform, "nearAtkItemPrefab", "playerItemPrefab");
	}

	/// <summary>
	/// The arena: its entry panel (the toolbar's Arena), the sign-up panel whose 32 places are copies of a
	/// place prefab (a toggle, the player's mark, and a button that invokes ArenaBtnAction), and the
	/// round's panel with its 42 name labels, champion icon and four rewards.
	/// </summary>
	static void ArenaPanels() {
		Panel("ArenaTwoBtnCtrl", typeof(ArenaTwoBtnCtrl));
		Panel("ArenaManagerPanel", typeof(ArenaManagerPanel));
		ArenaManagerPanel signUp = (ArenaManagerPanel)Object.FindObjectOfType(typeof(ArenaManagerPanel));
		GameObject place = Prefab("arena place", typeof(UIStateToggleBtn), typeof(BoxCollider));
		Child(place, "mine");
		GameObject btn = Child(place, "btn");
		UIButton button = btn.AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = btn.AddComponent<ArenaBtnAction>();
		button.methodToInvoke = "OnPressBtn1";
		signUp.applyPrefab = place.transform;
		Drop(signUp.transform.GetChild(0), "applyPrefab");
		Panel("ArenaManagerOther", typeof(ArenaManagerOther));
		ArenaManagerOther round = (ArenaManagerOther)Object.FindObjectOfType(typeof(ArenaManagerOther));
		round.arenaPersonPrefab = Prefab("arena person", typeof(UIButton)).transform;
		Child(round.arenaPersonPrefab.gameObject, "advanced").SetActive(false);
		round.applyName = new Transform[42];
		round.rewardsIcon = new UIStateToggleBtn[4];
		for (int i = 0; i < 4; i++) {
			round.rewardsIcon[i] = Child(round.transform.GetChild(0).gameObject, "reward " + (i + 1)).AddComponent<UIStateToggleBtn>();
			round.rewardsIcon[i].spriteText = Child(round.rewardsIcon[i].gameObject, "text").AddComponent<SpriteText>();
		}
		round.compionIcon.gameObject.AddComponent<Renderer>();
		Drop(round.transform.GetChild(0), "arenaPersonPrefab");
	}

	/// <summary>
	/// A PVP battle (scene 11, 10 + scene id 1): BattleManager with its life bars, fly tips and time
	/// panel, the panels and helpers its units find, the ground, and the unit prefabs (see PVPUnit).
	/// </summary>
	static void PVPBattle() {
		GameObject root = Root("BattleManager", typeof(AudioSource));
		root.SetActive(false);
		BattleManager manager = root.AddComponent<BattleManager>();
		manager.mainCam = MainCamera();
		manager.lifebarPrefabs = new[] { Prefab("1", typeof(LifeBarCtrl), typeof(BillboardCtrl)), Prefab("2", typeof(LifeBarCtrl), typeof(BillboardCtrl)) };
		manager.flyPickupPrefab = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			manager.flyPickupPrefab[i] = Prefab("fly pickup " + i, typeof(FlyPickupTipCtrl));
		}
		manager.remainTimePrefab = Prefab("Battle Remain Time", typeof(BattleRemainTimeCtrl));
		manager.dropPrefabs = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			manager.dropPrefabs[i] = Prefab(new[] { "chest", "defence", "life" }[i], typeof(PVPTriggerDropCtrl), typeof(BoxCollider));
			manager.dropPrefabs[i].GetComponent<BoxCollider>().isTrigger = true;
			manager.dropPrefabs[i].GetComponent<BoxCollider>().size = new Vector3(3f, 1f, 3f);
		}
		Drop(manager, "mainCam");
		root.SetActive(true);
		BattleField();
		ReportPanel();
		LotteryPanel();
		foreach (string side in new[] { "", "blue/" }) {
			PVPUnit("prefab/pvp_units/" + side + "army_group_1", false);
			PVPUnit("prefab/pvp_units/" + side + "army_group_5", true);
		}
	}

	/// <summary>
	/// Shapes a PVP unit prefab once as PVE's (SceneTable.PVE.cs), with the PVP controllers: the player's
	/// control, the AI and the transform sender and receiver saved disabled, as the unit enables them
	/// for its side when the battle runs.
	/// </summary>
	static void PVPUnit(string path, bool archer) {
		GameObject unit = UnitBody(path);
		if (unit == null) {
			return;
		}
		unit.AddComponent<PVPGroupUnitCtrl>();
		unit.AddComponent<PVEGroupUnitAnimationCtrl>();
		if (archer) {
			PVPThrowBulletFire fire = unit.AddComponent<PVPThrowBulletFire>();
			// An asset as the unit is (see PVE's Unit), so that a second battle in one start throws too.
			fire.bulletPrefab = ((GameObject)Resources.Load(path + " arrow")).AddComponent<PVPThrowBulletCtrl>().gameObject;
			fire.firePoint = unit.transform.Find("damage point");
			Drop(fire, "bulletPrefab", "firePoint");
		} else {
			unit.AddComponent<PVPRaycastFire>();
		}
		foreach (Type type in new[] { typeof(PVPNavMovementMotor), typeof(PVPPlayerUnitCtrl), typeof(PVPAIUnitCtrl), typeof(TransformSender), typeof(TransformReceiver), typeof(TransformInterpolation) }) {
			((MonoBehaviour)unit.AddComponent(type)).enabled = false;
		}
		Drop(unit.GetComponent<PVPNavMovementMotor>(), "unitCtrl");
		Drop(unit.GetComponent<PVPPlayerUnitCtrl>(), "unitCtrl", "attackTarget");
		unit.GetComponent<PVPPlayerUnitCtrl>().attackTarget = null;
	}

	/// <summary>A row's player item: it knows its row, and its toggle has the item's four states.</summary>
	static void PlayerItem(PlayerItemCompCtrl item, AbstractCommonListItemCtrl row) {
		item.listItemCtrl = row;
		item.selectToggle.stateNames = new[] { "off", "on", "nofocus", "close" };
	}
}
