// The start's scene table, mini-game part: the city's game hall (building 13) with its entrance and
// countdown panels, and the three mini-game scenes that the entrance loads: 12 rolling wood (sgid 1),
// 13 picking gold (sgid 2) and 14 falling stone (sgid 3), in the order of SmallGameCityInfo's game ids.
// Each scene holds its game's manager object under the name that the game's code finds
// ("GameManager(Clone)" or "GameCtrl(Clone)", a copy of the manager prefab as the scene made it), the
// cameras, the explain panel that starts the game (its button on its background), the score reporter
// (SmallGameCityInfo) and the rolling score of the result panel.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class SceneTable {
	/// <summary>The game hall prefab of the city and its two panels.</summary>
	static void MiniGameHall(CityManager city) {
		GameObject hall = Prefab("game hall", typeof(SGameBuildingCtrl), typeof(UIButton3D), typeof(AudioSource));
		SGameBuildingCtrl ctrl = hall.GetComponent<SGameBuildingCtrl>();
		Child(ctrl.selectPivotPrefab, "xz_13").AddComponent<Renderer>();
		ctrl.entrancePanelPrefab = Entrance();
		ctrl.countDownPanelPrefab = CountDown(ctrl);
		Drop(ctrl, "entrancePanelPrefab", "countDownPanelPrefab");
		city.sGameBuildingPrefab = hall;
	}

	/// <summary>
	/// The entrance, under the prefab's name that the new player's guide finds its copy by: its panel holds the three games' buttons (gold, stone, wood in the order of the
	/// scenes that they load: 13, 14, 12), close and the game descriptions' button; the description
	/// panel holds one page per game with left, right and close.
	/// </summary>
	static GameObject Entrance() {
		GameObject go = Prefab("LittleGameEntrancePanel", typeof(LittleGameEntrancePanel));
		LittleGameEntrancePanel e = go.GetComponent<LittleGameEntrancePanel>();
		GameObject main = e.littleGameEntrancepanel.gameObject, pages = e.littleGameStatePanel.gameObject;
		Under(main, e.closeBtn, e.stateBtn, e.gameCenterBtn, e.UcCenterBtn);
		Under(pages, e.leftBtn, e.rightBtn, e.stateCloseBtn);
		e.selectBtn = new[] { Button(main, "gold"), Button(main, "stone"), Button(main, "wood") };
		e.states = new[] { Button(pages, "page 1"), Button(pages, "page 2"), Button(pages, "page 3") };
		e.rotation = new bool[3];
		foreach (UIButton button in new[] { e.closeBtn, e.stateBtn, e.gameCenterBtn }) {
			button.gameObject.AddComponent<BoxCollider>();
		}
		main.SetActive(false);
		pages.SetActive(false);
		return go;
	}

	/// <summary>The countdown entrance shown while the hall cools down: the time left until the next play.</summary>
	static GameObject CountDown(SGameBuildingCtrl hall) {
		GameObject go = Prefab("LittleGameEntrancePanel1", typeof(LittleGameEntrancePanel1));
		LittleGameEntrancePanel1 e = go.GetComponent<LittleGameEntrancePanel1>();
		// The hall sets itself here as it makes the panel.
		e.sGameBuildingCtrl = hall;
		Drop(e, "sGameBuildingCtrl");
		GameObject main = e.littleGameEntrancepanel.gameObject, pages = e.littleGameStatePanel.gameObject;
		Under(main, e.closeBtn, e.stateBtn, e.gameCenterBtn, e.UcCenterBtn, e.countDownText);
		Under(pages, e.leftBtn, e.rightBtn, e.stateCloseBtn);
		e.states = new[] { Button(pages, "page 1"), Button(pages, "page 2"), Button(pages, "page 3") };
		main.SetActive(false);
		pages.SetActive(false);
		return go;
	}

	static void Under(GameObject parent, params Component[] parts) {
		foreach (Component part in parts) {
			part.transform.parent = parent.transform;
		}
	}

	static UIButton Button(GameObject parent, string name) {
		GameObject go = Child(parent, name);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Renderer>();
		return go.AddComponent<UIButton>();
	}

	/// <summary>A mini-game scene (12, 13, 14).</summary>
	static void MiniGame(int index) {
		prefabs = new GameObject("prefabs");
		prefabs.SetActive(false);
		MainCamera();
		Root("UI Camera", typeof(Camera));
		Drop(Root("SmallGameCityInfo", typeof(SmallGameCityInfo)).GetComponent<SmallGameCityInfo>(), "sGBattleReport");
		Root("RollingScore", typeof(AudioSource), typeof(RollingScore));
		Panel("WaitPanelCtrl", typeof(WaitPanelCtrl));
		switch (index) {
		case 12:
			WoodGame();
			break;
		case 13:
			GoldGame();
			break;
		case 14:
			StoneGame();
			break;
		}
	}

	/// <summary>The explain panel, whose start button stands on its background and hides with it when the game starts.</summary>
	static void ExplainPanel(string name, Type controller) {
		Transform panel = Root(name, controller).transform;
		panel.Find("commandBtn").parent = panel.Find("background");
	}

	/// <summary>
	/// The gold game: gold drops over the field and the player's army (drawn along a path over the
	/// ground) picks it up; the manager counts 60 seconds.
	/// </summary>
	static void GoldGame() {
		ExplainPanel("GoldExplainPanelCtrl", typeof(GoldExplainPanelCtrl));
		Ground();
		GameObject gc = new GameObject("GameCtrl(Clone)");
		gc.SetActive(false);
		gc.AddComponent<AudioSource>();
		gc.AddComponent<MyCamera>();
		gc.AddComponent<GoldScore>();
		GoldDrop drop = gc.AddComponent<GoldDrop>();
		drop.gold = new[] { Gold("gold big", typeof(GoldMoveBig)), Gold("gold small", typeof(GoldMoveSmall)) };
		GoldTimeCtrl time = gc.AddComponent<GoldTimeCtrl>();
		time.totalTime = 60;
		Report(time.sGBattleReport, time.timeProBar, time.startParticle);
		GameObject army = Child(gc, "armyPrefab_103");
		army.layer = BattleLayer.ArmyLayer;
		army.AddComponent<CharacterController>();
		army.AddComponent<LineRenderer>();
		army.AddComponent<Animation>();
		army.AddComponent<GoldArmyCtrl>();
		gc.SetActive(true);
	}

	/// <summary>
	/// The stone game: troops march over the field (QBAppear) and a touch on the field drops stones on
	/// them; the manager counts 60 seconds.
	/// </summary>
	static void StoneGame() {
		ExplainPanel("StoneExplainPanelCtrl", typeof(StoneExplainPanelCtrl));
		Ground();
		GameObject gc = new GameObject("GameCtrl(Clone)");
		gc.SetActive(false);
		gc.AddComponent<AudioSource>();
		MyCamera cameras = gc.AddComponent<MyCamera>();
		gc.AddComponent<StoneScore>();
		StoneDrop drop = gc.AddComponent<StoneDrop>();
		drop.myCamera = cameras;
		Drop(drop, "myCamera");
		StoneTimeCtrl time = gc.AddComponent<StoneTimeCtrl>();
		time.totalTime = 60;
		Report(time.sGBattleReport, time.timeProBar, time.startParticle);
		GameObject troop = Prefab("cavalry", typeof(StoneQBArmyCtrl));
		troop.layer = BattleLayer.ArmyLayer;
		Child(troop, "ring").AddComponent<Renderer>();
		gc.AddComponent<QBAppear>().armyPrefabs = new[] { troop };
		gc.SetActive(true);
	}

	/// <summary>
	/// The wood game: soldiers walk down the field (InstanceGameObject spawns them, and the logs on the
	/// background's "inspos", where they slide along the tower's rail to its end), and a log drawn from
	/// the tower rolls over them; the manager counts 60 seconds. The main camera looks down on the field
	/// (the far end, where the soldiers come from, at the top of the screen); the tower's camera
	/// (objCamera1) shows the rail high above it, so that a log drawn up the screen past its rail
	/// (y 2798) lands on the field where the main camera shows the finger.
	/// </summary>
	static void WoodGame() {
		ExplainPanel("WoodExplainPanelCtrl", typeof(WoodExplainPanelCtrl));
		Ground();
		GameObject gm = new GameObject("GameManager(Clone)");
		gm.SetActive(false);
		gm.AddComponent<AudioSource>();
		GameObjectCtrl ctrl = gm.AddComponent<GameObjectCtrl>();
		ctrl.totalTime = 60;
		Report(ctrl.sGBattleReport, ctrl.timeProBar, ctrl.startParticle);
		ctrl.myCamera = Camera.main;
		ctrl.myCamera.transform.position = new Vector3(0f, 50f, 5f);
		ctrl.myCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		ctrl.myCamera.orthographicSize = 25f;
		ctrl.uiCamera = GameObject.Find("UI Camera").GetComponent<Camera>();
		ctrl.objCamera1 = Prefab("objCamera", typeof(Camera)).GetComponent<Camera>();
		ctrl.objCamera1.transform.position = new Vector3(0f, 2800f, -40f);
		GameObject background = Prefab("background");
		Child(background, "inspos");
		GameObject end = Child(background, "rail end");
		end.transform.localPosition = new Vector3(-20f, 0f, 0f);
		end.AddComponent<BoxCollider>();
		background.transform.position = new Vector3(20f, 2796f, -20f);
		ctrl.backGround = background;
		Drop(ctrl, "backGround", "myCamera", "uiCamera", "objCamera1");
		InstanceGameObject spawner = gm.AddComponent<InstanceGameObject>();
		spawner.armyPrefab = new[] { Soldier("footman", typeof(DestroyArmy_4)), Soldier("horseman", typeof(DestroyArmy_5)) };
		spawner.groupArmy = new[] { Soldier("footmen", typeof(DestroyArmy_4_1)), Soldier("horsemen", typeof(DestroyArmy_5)) };
		spawner.arms = new[] { Log("log 1"), Log("log 2"), Log("log 3") };
		gm.AddComponent<InsPreOnLoad>();
		gm.SetActive(true);
	}

	/// <summary>
	/// A log of the tower's rail (its button, coloured when picked and grey again when put back) and the
	/// rolling log that it throws: a log across the field that the soldiers walk into, with its fire "ps".
	/// </summary>
	static GameObject Log(string name) {
		GameObject button = Prefab(name, typeof(Renderer), typeof(BoxCollider), typeof(ArmsCtrl));
		ArmsCtrl log = button.GetComponent<ArmsCtrl>();
		log.texture = new Texture[2];
		log.arms = Prefab("rolling " + name, typeof(BoxCollider));
		log.arms.layer = BattleLayer.EnemyLayer;
		log.arms.GetComponent<BoxCollider>().size = new Vector3(3f, 1f, 1f);
		Child(log.arms, "ps").AddComponent<ParticleEmitter>();
		Drop(log, "arms");
		return button;
	}

	/// <summary>A soldier prefab that walks down the field; its collider wakes after a moment and meets the logs.</summary>
	static GameObject Soldier(string name, Type walker) {
		GameObject soldier = Prefab(name, typeof(Animation), typeof(BoxCollider));
		soldier.layer = BattleLayer.ArmyLayer;
		soldier.GetComponent<BoxCollider>().isTrigger = true;
		Child(soldier, "dizzy_1");
		soldier.AddComponent(walker);
		return soldier;
	}

	/// <summary>A gold prefab: the falling piece "Gold" (a trigger that the army touches) and its shadow "goldAlpha/alpha".</summary>
	static GameObject Gold(string name, Type mover) {
		GameObject gold = Prefab(name, typeof(DestroyGold));
		GameObject piece = Child(gold, "Gold");
		piece.transform.localPosition = new Vector3(0, 10, 0);
		piece.AddComponent<BoxCollider>().isTrigger = true;
		piece.AddComponent(mover);
		Child(Child(gold, "goldAlpha"), "alpha").AddComponent<Renderer>();
		return gold;
	}

	/// <summary>The field that the ground raycasts hit.</summary>
	static void Ground() {
		GameObject ground = Root("ground", typeof(BoxCollider));
		ground.layer = BattleLayer.GroundLayer;
		BoxCollider box = ground.GetComponent<BoxCollider>();
		box.size = new Vector3(40, 0.1f, 40);
	}

	/// <summary>
	/// The prefabs of the result panel (its stars shown by their renderers), the time bar (its
	/// background blinks by its renderer) and the star particle, which the manager copies as it wakes.
	/// </summary>
	static void Report(SGBattleReport report, TimeProBar bar, GameObject particle) {
		report.starts = new[] { Button(report.gameObject, "star 1"), Button(report.gameObject, "star 2"), Button(report.gameObject, "star 3") };
		bar.backGround1.gameObject.AddComponent<Renderer>();
		foreach (GameObject prefab in new[] { report.gameObject, bar.gameObject, particle }) {
			prefab.transform.parent = prefabs.transform;
		}
	}
}
