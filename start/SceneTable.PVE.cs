// The start's scene table, campaign part: the campaign map's own panels (scene 3: the chapter list,
// the gate intro, the expedition panel with its army and general rows) and the PVE battle (scenes
// 4 to 10, 3 + scene id), with the objects the code there finds by name or type. The battle's unit
// prefabs are the placeholders Resources.Load gives, shaped as the saved prefabs are: a collider,
// pivots with one centre, a path agent, a damage point and a weapon (archers throw, the rest strike).
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class SceneTable {
	/// <summary>The campaign map's panels, beside PVEMapManager (SceneTable.City.cs case 3).</summary>
	static void CampaignMap() {
		Panel("GateIntroCtrl", typeof(GateIntroCtrl));
		PVEChapterCtrl chapters = (PVEChapterCtrl)Root("PVEChapterCtrl", typeof(PVEChapterCtrl)).GetComponent(typeof(PVEChapterCtrl));
		chapters.chapterPrefab = Prefab("chapter", typeof(UIListItemContainer));
		GameObject btn = Child(chapters.chapterPrefab, "btn");
		btn.AddComponent<UIButton>();
		Child(btn, "active");
		Drop(chapters, "chapterPrefab");
		ExpeditionPanel();
	}

	/// <summary>The expedition panel (its EZ GUI panel is the field mailPanel) with its army and general rows.</summary>
	static void ExpeditionPanel() {
		ExpPanelCtrl exp = (ExpPanelCtrl)PanelOn("ExpPanelCtrl", typeof(ExpPanelCtrl), "mailPanel");
		exp.gameObject.AddComponent<AudioSource>();
		exp.expArmyPrefab = Row("exp army", typeof(ExpArmyInfoCtrl));
		exp.expGeneralPrefab = Row("exp general", typeof(ExpGeneralsItemCtrl));
		Drop(exp, "expArmyPrefab", "expGeneralPrefab");
	}

	/// <summary>The city's explore building (a touchable 3D object), its stage list (open and locked rows) and the expedition panel.</summary>
	static void Explore() {
		GameObject building = Root("PVE Explore(Clone)", typeof(UIButton3D), typeof(AudioSource));
		building.SetActive(false);
		PVEExploreCtrl explore = building.AddComponent<PVEExploreCtrl>();
		explore.selectPivotPrefab.AddComponent<Renderer>();
		explore.namePanelPrefab.AddComponent<BillboardCtrl>();
		Child(explore.namePanelPrefab, "name").AddComponent<SpriteText>();
		building.SetActive(true);
		PVEExplorePanelCtrl panel = (PVEExplorePanelCtrl)PanelOn("PVE Explore Panel(Clone)", typeof(PVEExplorePanelCtrl), "contentPanel");
		panel.openItemPrefab = Prefab("open stage", typeof(UIListItemContainer));
		panel.lockItemPrefab = Prefab("locked stage", typeof(UIListItemContainer));
		foreach (GameObject row in new[] { panel.openItemPrefab, panel.lockItemPrefab }) {
			foreach (string name in new[] { "name", "level", "cost AP/count", "condition/count" }) {
				string[] parts = name.Split('/');
				GameObject at = row.transform.Find(parts[0]) != null ? row.transform.Find(parts[0]).gameObject : Child(row, parts[0]);
				(parts.Length > 1 ? Child(at, parts[1]) : at).AddComponent<SpriteText>();
			}
			Child(row, "icon").AddComponent<Renderer>().gameObject.AddComponent<SimpleSprite>();
			Child(row, "background").AddComponent<UIButton>();
		}
		Drop(panel, "openItemPrefab", "lockItemPrefab");
		ExpeditionPanel();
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

	/// <summary>Level action prefabs, named by the type id that the server's level actions give.</summary>
	static readonly Type[] levelActions = {
		null, typeof(AllNPCUnitDie), typeof(AllSelfUnitDie), typeof(UnitDie), typeof(SpecifiedUnitsDie), typeof(UnitEscapeSuccess),
		typeof(UnitReachSpecifiedPosition), typeof(UnitOnHealth), typeof(BattleOnTime), null, null, typeof(FinishBattle), typeof(GoalChanged),
		typeof(OpenDialog), typeof(IncreaseUnit), typeof(ChangeUnitAI), typeof(ChangeUnitHealth), typeof(ActiveGroup), typeof(ExtraReward),
		typeof(FireAddReward),
	};

	/// <summary>A PVE battle: the manager and the panels it and its units find.</summary>
	static void PVEBattle() {
		GameObject root = Root("PVEBattleManager", typeof(AudioSource));
		root.SetActive(false);
		PVEBattleManager manager = root.AddComponent<PVEBattleManager>();
		manager.mainCam = MainCamera();
		manager.leaveWarBtn = Prefab("leaveWarBtn", typeof(UIButton));
		manager.lifebarPrefabs = new[] { Prefab("1", typeof(LifeBarCtrl), typeof(BillboardCtrl)), Prefab("2", typeof(LifeBarCtrl), typeof(BillboardCtrl)) };
		manager.flyPickupPrefab = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			manager.flyPickupPrefab[i] = Prefab("fly pickup " + i, typeof(FlyPickupTipCtrl));
		}
		// The military medals by type (1 to 4, PVEBattle.GetMedalType): a trigger that the general's unit walks into.
		manager.militaryMedalPrefabs = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			GameObject medal = manager.militaryMedalPrefabs[i] = Prefab((i + 1).ToString(), typeof(BoxCollider));
			medal.GetComponent<BoxCollider>().isTrigger = true;
			medal.AddComponent<MilitaryMedalCtrl>().flyPickupPrefab = manager.flyPickupPrefab[0];
			Drop(medal.GetComponent<MilitaryMedalCtrl>(), "flyPickupPrefab");
		}
		Drop(manager, "mainCam", "leaveWarBtn");
		root.SetActive(true);
		BattleField();
		SkillNames();
		Root("PVEFingerHelpCtrl", typeof(PVEFingerHelpCtrl));
		Root("pos_chengqiang");
		PanelOn("PVEBattleTimeCtrl", typeof(PVEBattleTimeCtrl), "contentPanel");
		GoalPanel();
		DialogPanel();
		SkillPanel();
		ReportPanel();
		GameObject behavior = new GameObject("BehaviorCtrl");
		behavior.SetActive(false);
		BehaviorCtrl bc = behavior.AddComponent<BehaviorCtrl>();
		bc.actPrefabs = new GameObject[0];
		for (int i = 0; i < levelActions.Length; i++) {
			if (levelActions[i] != null) {
				Array.Resize(ref bc.actPrefabs, bc.actPrefabs.Length + 1);
				bc.actPrefabs[bc.actPrefabs.Length - 1] = Prefab(i.ToString(), levelActions[i]);
			}
		}
		behavior.SetActive(true);
		foreach (string side in new[] { "", "blue/" }) {
			Unit("prefab/pve_units/" + side + "army_group_1", false);
			Unit("prefab/pve_units/" + side + "army_group_5", true);
			Unit("prefab/pve_units/" + side + "army_group_10", false);
			Unit("prefab/pve_units/" + side + "army_group_13", false);
		}
	}

	/// <summary>
	/// The unit prefab at the path with what PVE and PVP units share: collider, damage point, agent and three
	/// pivots (the middle one the centre); null when it was shaped already.
	/// </summary>
	static GameObject UnitBody(string path) {
		GameObject unit = (GameObject)Resources.Load(path);
		if (unit.GetComponents<CharacterController>().Length > 0) {
			return null;
		}
		unit.AddComponent<CharacterController>().radius = 1.5f;
		Child(unit, "damage point");
		Child(unit, "agent").AddComponent<NavMeshAgent>();
		for (int i = 0; i < 3; i++) {
			GameObject pivot = Child(unit, "pivot " + i);
			pivot.AddComponent<Animation>();
			Child(pivot, "ring").AddComponent<Renderer>();
			ArmyPivotCtrl ctrl = pivot.AddComponent<ArmyPivotCtrl>();
			ctrl.id = i;
			ctrl.center = i == 1;
		}
		return unit;
	}

	/// <summary>
	/// Shapes a unit prefab once: collider, three pivots (the middle one the centre), agent, damage point,
	/// weapon, and the motor, saved disabled (the unit enables it as the battle starts).
	/// </summary>
	static void Unit(string path, bool archer) {
		GameObject unit = UnitBody(path);
		if (unit == null) {
			return;
		}
		Child(unit, "lightPivot").AddComponent<Renderer>();
		NavMovementMotor motor = unit.AddComponent<NavMovementMotor>();
		motor.enabled = false;
		Drop(motor, "unitCtrl");
		if (archer) {
			ThrowBulletFire fire = unit.AddComponent<ThrowBulletFire>();
			// An asset as the unit is: a prefab of the scene would go with it, while the shaped unit serves the next battles too.
			fire.bulletPrefab = ((GameObject)Resources.Load(path + " arrow")).AddComponent<ThrowBulletCtrl>().gameObject;
			fire.firePoint = unit.transform.Find("damage point");
			Drop(fire, "bulletPrefab", "firePoint");
		} else {
			unit.AddComponent<RaycastFire>();
		}
	}

	static void GoalPanel() {
		GameObject root = new GameObject("PVEGoalPanelCtrl");
		root.SetActive(false);
		PVEGoalPanelCtrl goals = root.AddComponent<PVEGoalPanelCtrl>();
		GameObject title = Child(goals.conPanel.gameObject, "title_1");
		title.AddComponent<Renderer>();
		goals.bigTitles = new[] { title.AddComponent<SpriteText>() };
		goals.itemPrefab = Prefab("goal", typeof(SpriteText));
		Child(goals.itemPrefab, "line").AddComponent<Renderer>();
		Drop(goals, "itemPrefab");
		root.SetActive(true);
	}

	static void DialogPanel() {
		PVEDialogPanelCtrl dialog = (PVEDialogPanelCtrl)PanelOn("PVEDialogPanelCtrl", typeof(PVEDialogPanelCtrl), "contentPanel");
		GameObject panel = dialog.transform.GetChild(0).gameObject;
		GameObject icon = Child(panel, "icon_1");
		GameObject mask = Child(icon, "icon mask");
		mask.AddComponent<Renderer>();
		mask.AddComponent<SimpleSprite>();
		Child(icon, "name").AddComponent<SpriteText>();
		dialog.iconList = new[] { icon.transform };
		dialog.bgList = new[] { Child(panel, "bg_1").transform };
	}

	/// <summary>
	/// The name panel that a cast skill shows: one name button a skill kind (the react's type 1 to 6),
	/// named "name_" + the type, the name its picture (held as its text, no label of its own); the
	/// panel shows the cast one's.
	/// </summary>
	static void SkillNames() {
		SkillNameEffectPanel names = (SkillNameEffectPanel)PanelOn("SkillNameEffectPanel", typeof(SkillNameEffectPanel), "contentPanel");
		string[] labels = { "Volley", "Charge", "Hold Fast", "Forced March", "Rally", "Entangle" };
		names.btns = new UIButton[labels.Length];
		for (int i = 0; i < labels.Length; i++) {
			GameObject name = Child(names.contentPanel.gameObject, "name_" + (i + 1));
			name.AddComponent<Renderer>();
			names.btns[i] = name.AddComponent<UIButton>();
			Drop(names.btns[i], "spriteText");
			names.btns[i].spriteText = null;
			names.btns[i].Text = labels[i];
		}
	}

	static void SkillPanel() {
		GameObject root = new GameObject("PVEGeneralSkillPanelCtrl");
		root.SetActive(false);
		PVEGeneralSkillPanelCtrl skills = root.AddComponent<PVEGeneralSkillPanelCtrl>();
		GameObject skill = Prefab("skill_1", typeof(UIListItemContainer), typeof(GeneralSkillReactCtrl));
		Child(skill, "level").AddComponent<SpriteText>();
		skills.skillPrefabs = new[] { skill };
		skills.skillEffectPrefabs = new[] { Prefab("effect_1"), Prefab("effect_2"), Prefab("effect_3") };
		skills.skillEffect2Prefabs = new[] { Prefab("effect2_1"), Prefab("effect2_2"), Prefab("effect2_3") };
		skills.contentPanel.gameObject.SetActive(false);
		root.SetActive(true);
	}

	/// <summary>What a PVE and a PVP battle scene both hold beside their manager: the helpers the units find, the ground that the ground raycasts hit, and the wait panel.</summary>
	static void BattleField() {
		Root("TimeManager", typeof(TimeManager));
		Root("PinchCamera", typeof(PinchCamera));
		Root("Spawner", typeof(Spawner));
		Root("BattleTitleCtrl", typeof(BattleTitleCtrl));
		GameObject ground = Root("ground", typeof(BoxCollider));
		ground.layer = BattleLayer.GroundLayer;
		ground.GetComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		ground.GetComponent<BoxCollider>().center = new Vector3(0f, -0.5f, 0f);
		Panel("WaitPanelCtrl", typeof(WaitPanelCtrl));
	}

	static void ReportPanel() {
		BattleReportV2Ctrl report = (BattleReportV2Ctrl)PanelOn("BattleReportV2Ctrl", typeof(BattleReportV2Ctrl), "contentPanel");
		report.scrollList.AddItem(Child(report.scrollList.gameObject, "sides").AddComponent<UIListItemContainer>());
		foreach (Transform cells in new[] { report.attackDamageCells, report.defenseDamageCells, report.normalRewardCells }) {
			for (int i = 1; i <= 7; i++) {
				Child(cells.gameObject, "cell_" + i);
			}
		}
		report.specialTrans = new[] { Child(report.transform.GetChild(0).gameObject, "evaluate").transform, Child(report.transform.GetChild(0).gameObject, "lottery").transform };
		report.lotteryBtn.transform.parent = report.lotteryText.transform.parent = report.specialTrans[1];
		report.resIconPrefab = Prefab("res icon");
		Child(report.resIconPrefab, "count").AddComponent<SpriteText>();
		Child(report.resIconPrefab, "item icon").AddComponent<SimpleSprite>();
		report.bagItemPrefab = Prefab("bag item", typeof(UIStateToggleBtn));
		Child(report.bagItemPrefab, "level").AddComponent<SpriteText>();
		Child(report.bagItemPrefab, "icon").AddComponent<SimpleSprite>();
		Drop(report, "resIconPrefab", "bagItemPrefab");
	}
}
