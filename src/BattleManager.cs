using System;
using System.Collections.Generic;
using SelveLix;
using SelveLix.Data;
using UnityEngine;

/// <summary>
/// Drives one real-time player battle. battleId and battleSvrAddr are set before the scene loads;
/// while the scene runs, requests go to the battle server. Every battle reply may carry attacks
/// ("atk": aid, tid), damage ("dmg": aid, tid, damage, remain, baid), remote unit transforms
/// ("arr": aid, transform), player states ("players": uid, ubatstate), the drops on the field
/// ("drops") and the battle state ("batstate"); all of them are applied the same way.
/// </summary>
public class BattleManager : MonoBehaviour {
	public delegate void BattleChangedDelegate();

	public enum State {
		Waiting = 0,
		Running = 1,
		Finished = 2,
	}

	public const int CMD_LOAD = 810;
	public const int CMD_SYNC = 811;
	public const int CMD_ATTACK = 812;
	public const int CMD_DAMAGE = 813;
	public const int CMD_FALLSTONE = 814;
	public const int CMD_TRIGGER = 815;

	public static long battleId = -1;
	public static string battleSvrAddr = string.Empty;

	public float syncDuration = 0.5f;
	public GameObject[] flyPickupPrefab;
	public GameObject[] lifebarPrefabs;
	/// <summary>Drop prefabs by drop type: element 0 serves type 1.</summary>
	public GameObject[] dropPrefabs;
	public GameObject remainTimePrefab;
	public Camera mainCam;

	public NetClient client;
	public BattleInfo battle;
	public State state = State.Waiting;
	public List<PVPUnitCtrl> battleUnits = new List<PVPUnitCtrl>();
	public Dictionary<long, PVPDropCtrl> dropCtrlMap = new Dictionary<long, PVPDropCtrl>();
	public BattleChangedDelegate OnBattleChanged;

	private Dictionary<int, GameObject> lifebarMap;
	private Dictionary<long, NetTransform> outTransforms = new Dictionary<long, NetTransform>();
	private HashSet<long> seenDrops = new HashSet<long>();
	private string gameSvrUrl;
	private float nextSyncTime;
	private float syncSentTime = -1f;

	void Awake() {
		// The battle's own channel: its replies reach only the listeners of this client (this
		// manager's and GeneralSkillPanelCtrl's, which takes it in its Start), not the game's.
		client = new NetClient();
	}

	void Start() {
		lifebarMap = Util.ConvertMap(lifebarPrefabs);
		if (!string.IsNullOrEmpty(battleSvrAddr)) {
			gameSvrUrl = (string)ScopeHolder.attr["http_svr_url"];
			ScopeHolder.attr["http_svr_url"] = battleSvrAddr;
		}
		client.AddResponseListener(OnResponse);
		UJObject param = UJObject.NewInstance();
		param.PutLong("bid", battleId);
		client.SendViaSocket(CMD_LOAD, param);
	}

	void OnDestroy() {
		client.RemoveResponseListener(OnResponse);
		if (gameSvrUrl != null) {
			ScopeHolder.attr["http_svr_url"] = gameSvrUrl;
		}
	}

	void Update() {
		client.Update();
		// One sync at a time; one left unanswered for 5 seconds is given up.
		if (state != State.Running || Time.time < nextSyncTime) {
			return;
		}
		if (syncSentTime >= 0f && Time.time < syncSentTime + 5f) {
			return;
		}
		syncSentTime = Time.time;
		UJObject param = UJObject.NewInstance();
		param.PutLong("bid", battle.id);
		UJArray data = UJArray.NewInstance();
		foreach (KeyValuePair<long, NetTransform> kv in outTransforms) {
			UJObject o = UJObject.NewInstance();
			o.PutLong("aid", kv.Key);
			o.PutUJObject("transform", kv.Value.ToUJObject());
			data.AddUJObject(o);
		}
		outTransforms.Clear();
		param.PutUJArray("arr", data);
		client.SendViaSocket(CMD_SYNC, param);
	}

	private void ChangeState(State newState) {
		state = newState;
		if (OnBattleChanged != null) {
			OnBattleChanged();
		}
	}

	#region ARMY
	private void InitBattle() {
		battleUnits.Clear();
		foreach (BattleArmy army in battle.ArmyList) {
			GameObject obj = (GameObject)Instantiate(LoadUnitPrefab(army, army.owner.Self));
			PVPUnitCtrl unit = obj.GetComponent<PVPUnitCtrl>();
			unit.Init(army);
			battleUnits.Add(unit);
		}

		BattleTitleCtrl title = FindObjectOfType(typeof(BattleTitleCtrl)) as BattleTitleCtrl;
		if (title != null && battle.Offense != null && battle.Defense != null) {
			title.FlushContent(battle.Offense.GetGeneralByType(1), battle.Defense.GetGeneralByType(1), battle.Offense.name, battle.Defense.name);
		}
		GeneralSkillPanelCtrl skillPanel = FindObjectOfType(typeof(GeneralSkillPanelCtrl)) as GeneralSkillPanelCtrl;
		GeneralInfo general = battle.Self == null ? null : battle.Self.GetGeneralByType(1);
		if (skillPanel != null && general != null && general.GenSkills.Length > 0) {
			skillPanel.Init();
		}
	}

	public GameObject LoadUnitPrefab(BattleArmy unit, bool self) {
		string path = "prefab/pvp_units/army_group_" + unit.model;
		if (!self) {
			path = "prefab/pvp_units/blue/army_group_" + unit.model;
		}
		return (GameObject)Resources.Load(path);
	}

	public GameObject LoadUnitDiePrefab(BattleArmy unit, bool self) {
		string path = "prefab/units_die/armyPrefab_die_" + unit.model;
		if (!self) {
			path = "prefab/units_die/blue/armyPrefab_die_" + unit.model;
		}
		return (GameObject)Resources.Load(path);
	}

	public GameObject GetLifebarPrefab(BattleArmy army) {
		// The main general (prototype 10) has lifebar 2; every other army lifebar 1.
		return lifebarMap[army.prototypeId == BattleArmy.PROTOTYPEID_MAIN_GENERAL ? 2 : 1];
	}

	public PVPUnitCtrl GetPVPUnitById(long armyId) {
		foreach (PVPUnitCtrl unit in battleUnits) {
			if (unit.unitInfo.id == armyId) {
				return unit;
			}
		}
		return null;
	}
	#endregion

	#region SEND
	public void SendAttack(long aid, long tid) {
		UJObject param = UJObject.NewInstance();
		param.PutLong("bid", battle.id);
		param.PutLong("aid", aid);
		param.PutLong("tid", tid);
		client.SendViaSocket(CMD_ATTACK, param);
	}

	public void SendDamage(long aid, long tid) {
		SendDamage(aid, new List<long> { tid });
	}

	/// <summary>
	/// Area hit: every living enemy of the attacker within radius of pos, on the ground plane.
	/// </summary>
	public void SendDamage(long aid, Vector3 pos, float radius) {
		PVPUnitCtrl killer = GetPVPUnitById(aid);
		List<long> targets = new List<long>();
		foreach (PVPUnitCtrl unit in battleUnits) {
			if (unit.Dead || killer == null || !killer.FightWith(unit)) {
				continue;
			}
			Vector3 dir = unit.transform.position - pos;
			dir.y = 0;
			if (dir.magnitude <= radius) {
				targets.Add(unit.unitInfo.id);
			}
		}
		if (targets.Count > 0) {
			SendDamage(aid, targets);
		}
	}

	private void SendDamage(long aid, List<long> targets) {
		UJObject param = UJObject.NewInstance();
		param.PutLong("bid", battle.id);
		param.PutLong("aid", aid);
		UJArray arr = UJArray.NewInstance();
		foreach (long tid in targets) {
			UJObject o = UJObject.NewInstance();
			o.PutLong("tid", tid);
			arr.AddUJObject(o);
		}
		param.PutUJArray("arr", arr);
		client.SendViaSocket(CMD_DAMAGE, param);
	}

	public void SendTriggerFallStone(int id) {
		UJObject param = UJObject.NewInstance();
		param.PutLong("bid", battle.id);
		param.PutInt("id", id);
		client.SendViaSocket(CMD_FALLSTONE, param);
	}

	/// <summary>A pickup taken by the unit aid (PVPTriggerDropCtrl).</summary>
	public void SendTriggerItem(int id, long aid) {
		UJObject param = UJObject.NewInstance();
		param.PutLong("bid", battle.id);
		param.PutInt("id", id);
		param.PutLong("aid", aid);
		client.SendViaSocket(CMD_TRIGGER, param);
	}

	/// <summary>
	/// Keeps the latest transform of each unit until the next sync sends them all.
	/// </summary>
	public void SendTransform(long aid, NetTransform trans) {
		outTransforms[aid] = trans;
	}
	#endregion

	#region RECEIVE
	private void OnResponse(int cmd, UJObject param) {
		if (cmd < CMD_LOAD || cmd > CMD_TRIGGER) {
			return;
		}
		if (param == null) {
			TipBoxCtrl.Instance.Show("Response Error. Class BattleManager.cmd:" + cmd);
			return;
		}
		if (cmd == CMD_SYNC) {
			syncSentTime = -1f;
			nextSyncTime = Time.time + syncDuration;
		}
		if (param.GetInt("state") != 1) {
			if (cmd == CMD_LOAD) {
				TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), OnJoinBattleFailed, null);
			} else {
				Debug.LogWarning("BattleManager cmd " + cmd + ": " + param.GetUtfString("msg"));
			}
			return;
		}
		if (cmd == CMD_LOAD) {
			UserManager.curTime = Convert.ToDouble(param.GetLong("svrtime"));
			battle = new BattleInfo();
			battle.LoadFromUJObject(param);
			InitBattle();
			long endTime = param.GetLong("endtime");
			if (remainTimePrefab != null && endTime > 0) {
				GameObject remain = Instantiate(remainTimePrefab) as GameObject;
				remain.GetComponent<BattleRemainTimeCtrl>().Init(endTime);
			}
			// A battle that is already over runs for this reply only: its batstate finishes it.
			ChangeState(State.Running);
		}
		if (state != State.Running) {
			return;
		}
		ApplyPlayers(param.GetUJArray("players"));
		ApplyTransforms(param.GetUJArray("arr"));
		ApplyDrops(param.GetUJArray("drops"));
		ApplyAttacks(param.GetUJArray("atk"));
		ApplyDamages(param.GetUJArray("dmg"));
		ApplyTriggers(param);
		if (param.GetInt("batstate") >= BattleInfo.BT_BATTLESTATE_END) {
			OnFinish(param.GetLong("rid"));
		}
	}

	/// <summary>
	/// A player who joins or leaves hands the control of his units over.
	/// </summary>
	private void ApplyPlayers(UJArray arr) {
		for (int i = 0; arr != null && i < arr.Size(); i++) {
			UJObject o = arr.GetUJObject(i);
			BattlePlayer player = battle.GetPlayerById(o.GetLong("uid"));
			int playerState = o.GetInt("ubatstate");
			if (player == null || player.state == playerState) {
				continue;
			}
			player.state = playerState;
			foreach (PVPUnitCtrl unit in battleUnits) {
				if (unit.unitInfo.owner == player && !unit.Dead) {
					unit.OnCtrlModeChanged();
				}
			}
		}
	}

	private void ApplyTransforms(UJArray arr) {
		for (int i = 0; arr != null && i < arr.Size(); i++) {
			UJObject o = arr.GetUJObject(i);
			PVPUnitCtrl unit = GetPVPUnitById(o.GetLong("aid"));
			if (unit == null || unit.Dead) {
				continue;
			}
			TransformReceiver receiver = unit.GetComponent<TransformReceiver>();
			if (receiver != null) {
				receiver.Receive(NetTransform.FromUJObject(o.GetUJObject("transform")));
			}
		}
	}

	/// <summary>
	/// "drops" lists the drops on the field: a new one is placed, one no longer listed disappears.
	/// </summary>
	private void ApplyDrops(UJArray arr) {
		if (arr == null) {
			return;
		}
		List<long> listed = new List<long>();
		for (int i = 0; i < arr.Size(); i++) {
			PVPDropItem item = new PVPDropItem();
			item.LoadFromUJObject(arr.GetUJObject(i));
			listed.Add(item.id);
			if (seenDrops.Contains(item.id) || item.type < 1 || item.type > dropPrefabs.Length) {
				continue;
			}
			seenDrops.Add(item.id);
			GameObject obj = Instantiate(dropPrefabs[item.type - 1]) as GameObject;
			PVPDropCtrl ctrl = obj.GetComponent(typeof(PVPDropCtrl)) as PVPDropCtrl;
			if (ctrl != null) {
				ctrl.Init(item);
				dropCtrlMap[item.id] = ctrl;
			}
		}
		foreach (long id in new List<long>(dropCtrlMap.Keys)) {
			if (!listed.Contains(id)) {
				dropCtrlMap[id].Disappear();
				dropCtrlMap.Remove(id);
			}
		}
	}

	private void ApplyAttacks(UJArray arr) {
		for (int i = 0; arr != null && i < arr.Size(); i++) {
			UJObject o = arr.GetUJObject(i);
			PVPUnitCtrl attacker = GetPVPUnitById(o.GetLong("aid"));
			PVPUnitCtrl target = GetPVPUnitById(o.GetLong("tid"));
			if (attacker != null && target != null && !attacker.Dead && !target.Dead) {
				attacker.Fire(target);
			}
		}
	}

	/// <summary>
	/// The server's remaining troops are final; baid is the army id of the general that fell with
	/// the unit, or 0.
	/// </summary>
	private void ApplyDamages(UJArray arr) {
		for (int i = 0; arr != null && i < arr.Size(); i++) {
			UJObject o = arr.GetUJObject(i);
			PVPUnitCtrl target = GetPVPUnitById(o.GetLong("tid"));
			if (target != null) {
				target.OnDamage(GetPVPUnitById(o.GetLong("aid")), o.GetInt("damage"), o.GetLong("baid"), o.GetInt("remain"));
			}
		}
	}

	/// <summary>
	/// What a pickup gave, each over the unit that took it: the chest's rewards, a defence bonus, troops
	/// recovered (up to the unit's full count).
	/// </summary>
	private void ApplyTriggers(UJObject param) {
		if (param.GetUJObject("chest") != null) {
			PVPTriggerChest chest = new PVPTriggerChest();
			chest.LoadFromUJObject(param.GetUJObject("chest"));
			foreach (KeyValuePair<int, int> reward in chest.rewardMap) {
				FlyTip(chest.aid, string.Format(I18NManager.Instance.GetProp("pvp.pickup.chest"), reward.Value, I18NManager.Instance.GetProp("pvp.pickup.reward." + reward.Key)));
			}
		}
		if (param.GetUJObject("powdef") != null) {
			PVPTriggerPowerDefense defense = new PVPTriggerPowerDefense();
			defense.LoadFromUJObject(param.GetUJObject("powdef"));
			PVPUnitCtrl unit = GetPVPUnitById(defense.aid);
			if (unit != null) {
				unit.unitInfo.defence *= 1f + defense.defensePer;
				FlyTip(defense.aid, string.Format(I18NManager.Instance.GetProp("pvp.pickup.defense"), Mathf.RoundToInt(defense.defensePer * 100)));
			}
		}
		if (param.GetUJObject("reclife") != null) {
			PVPTriggerRecoverLife life = new PVPTriggerRecoverLife();
			life.LoadFromUJObject(param.GetUJObject("reclife"));
			PVPUnitCtrl unit = GetPVPUnitById(life.aid);
			if (unit != null) {
				unit.SetHealth(Mathf.Min(unit.maxHealth, unit.health + life.count));
				FlyTip(life.aid, string.Format(I18NManager.Instance.GetProp("pvp.pickup.life"), life.count));
			}
		}
	}

	private void FlyTip(long aid, string text) {
		PVPUnitCtrl unit = GetPVPUnitById(aid);
		GameObject obj = Instantiate(flyPickupPrefab[0]) as GameObject;
		obj.transform.position = unit == null ? Vector3.zero : unit.transform.position;
		obj.GetComponent<FlyPickupTipCtrl>().Init(text);
	}

	private void OnFinish(long reportId) {
		ChangeState(State.Finished);
		GeneralSkillPanelCtrl skillPanel = FindObjectOfType(typeof(GeneralSkillPanelCtrl)) as GeneralSkillPanelCtrl;
		if (skillPanel != null) {
			skillPanel.DisableSkill();
		}
		BattleReportV2Ctrl reportCtrl = FindObjectOfType(typeof(BattleReportV2Ctrl)) as BattleReportV2Ctrl;
		if (reportId > 0 && reportCtrl != null) {
			reportCtrl.ShowPanel(this, OnReportCallBack, reportId, new ChangeUIEventArgs());
		} else {
			Leave();
		}
	}

	private void OnReportCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr) {
		destoryCallBack = callBackCMD == 1;
		closePanel = callBackCMD == 1;
		if (callBackCMD == 1) {
			Leave();
		}
	}

	private void OnJoinBattleFailed(object sender, ChangeUIEventArgs args) {
		Leave();
	}

	/// <summary>
	/// Goes back to the league map the battle was entered for (see BattleWarningPanelCtrl), else
	/// to the main city.
	/// </summary>
	private void Leave() {
		string key = "league.pvp.need.return.league.id";
		if (ScopeHolder.attr.ContainsKey(key)) {
			UserManager.leagueId = Convert.ToInt64(ScopeHolder.attr[key]);
			ScopeHolder.attr.Remove(key);
			StartCoroutine(Util.LoadScene(15));
			return;
		}
		StartCoroutine(Util.LoadScene((int)SceneType.MainCity));
	}
	#endregion
}
