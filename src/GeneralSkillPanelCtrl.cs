/*
 * Lists the local player's general skills as buttons, sends a skill request to the server when one
 * is pressed, and plays the reply's effects and cooldowns. Awake builds the prefab lookups and
 * Start registers OnResponse with the battle's network client. Init then fills the scroll list. A
 * press greys every button and sends command 817. The reply goes through OnResponse to
 * Recv_GeneralReact_Itnl, which picks a coroutine by the reply's type. That coroutine waits for
 * the cast effect, restarts every button's cooldown timer when the caster is the local player, and
 * changes the affected armies. The inited flag, cleared by DisableSkill, gates presses and
 * re-enabling.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SelveLix.Data;

public class GeneralSkillPanelCtrl : MonoBehaviour {
    /// <summary>
    /// Turned into skillPrefabMap in Awake and indexed by GeneralSkill.DisplayId in CreateGSItem,
    /// so every display id a listed skill uses must have an entry or the dictionary indexer throws
    /// KeyNotFoundException.
    /// </summary>
    public GameObject[] skillPrefabs;
    /// <summary>
    /// Keyed 1..n in array order by AddSkillEffectPrefab and indexed by the reply's type, so a
    /// reply type with no matching slot throws when its effect is spawned.
    /// </summary>
    public GameObject[] skillEffectPrefabs;
    /// <summary>
    /// Keyed the same way as skillEffectPrefabs, but read only by TargetEffect (type 6) and
    /// TargetBlood (type 1), so only those slots are looked up.
    /// </summary>
    public GameObject[] skillEffect2Prefabs;
    /// <summary>
    /// Spawned on the caster's prototype-13 unit for one second before every skill effect, provided
    /// that unit exists and is alive.
    /// </summary>
    public GameObject genFireEffectPrefab;

    public UIPanelBase contentPanel;
    public UIScrollList scrollList;
    /// <summary>
    /// Set by Init and cleared by DisableSkill; while false, presses are ignored and failure
    /// replies leave the buttons greyed.
    /// </summary>
    public bool inited;

    private BattleManager battleManager;

	public Dictionary<int, GameObject> skillPrefabMap; 
	public Dictionary<int, GameObject> skillEffectPrefabMap;
    public Dictionary<int, GameObject> skillEffect2PrefabMap;

    private float lastGSTime;
    private SelveLix.NetClient client;

    /// <summary>
    /// The lookups are built here, in Awake, so they exist before Start registers for replies that
    /// index into them.
    /// </summary>
    void Awake() {
        battleManager = FindObjectOfType(typeof(BattleManager)) as BattleManager;
        skillPrefabMap = Util.ConvertMap(skillPrefabs);
        AddSkillEffectPrefab();
        AddSkillEffect2Prefab();
    }

    void Start() {
		// battleManager comes from Awake, so its client must already be assigned when this Start
		// runs.
		client = battleManager.client;
		client.AddResponseListener(OnResponse);
    }

    public void Init() {
		// The list is cleared first so that calling Init again rebuilds the buttons instead of
		// adding a second set.
		scrollList.ClearList(true);

		// One button per skill of the player's type-1 general, in the array's order.
		GeneralSkill[] gss = battleManager.battle.Self.GetGeneralByType(1).GenSkills;
	    foreach (GeneralSkill gs in gss) {
            scrollList.AddItem(CreateGSItem(gs));
        }

        contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        inited = true;

		//如果奥丁死亡
		BattleArmy odinArmy = battleManager.battle.Self.GetArmyByPrototypeId(13);
        // When no unit with that army id exists, odinCtrl is null and the skills stay enabled.
        PVPUnitCtrl odinCtrl = battleManager.GetPVPUnitById(odinArmy.id);
		if (odinCtrl != null && odinCtrl.Dead) {
			DisableSkill();
		}
    }

	public void DisableSkill() {
		// The panel's inited flag and every button's inited flag are cleared. Stopping the button
		// timers keeps a running cooldown from re-enabling its button through fireTimeEnd.
		inited = false;
		for(int i=0; i<scrollList.Count; i++) {
			GeneralSkillReactCtrl ctrl = ((IUIObject)scrollList.GetItem(i)).gameObject.GetComponent<GeneralSkillReactCtrl>();
			ctrl.inited = false;
			ctrl.SetBtnState(false);
		}
	}

	/// <summary>
	/// Creates one button. ctrl.Init enables it first; if the general's cooldown is still running,
	/// the button is greyed again and its timer resumes from the recorded start. Example:
	/// cdBeginTime 100, cdEndTime 160, curTime 130 gives a progress bar already at 0.5.
	/// </summary>
	private GameObject CreateGSItem(GeneralSkill gs)
    {
        GameObject o = Instantiate(skillPrefabMap[gs.DisplayId]) as GameObject;
        GeneralSkillReactCtrl ctrl = o.GetComponent<GeneralSkillReactCtrl>();
        ctrl.Init(gs);

		if(battleManager.battle.Self.GetGeneralByType(1).cdEndTime > UserManager.curTime) {
			ctrl.SetBtnState(false);
			ctrl.InitTimer(battleManager.battle.Self.GetGeneralByType(1).cdBeginTime, battleManager.battle.Self.GetGeneralByType(1).cdEndTime);
		}
        // The button carries its own controller so OnSkillPressed can recover the pressed skill
        // through IEZDragDrop.Data.
        ctrl.btn.Data = ctrl;
        ctrl.btn.SetValueChangedDelegate(OnSkillPressed);

        // The prefab must have a child named "level" with a SpriteText; it shows the skill's name.
        o.transform.Find("level").GetComponent<SpriteText>().Text = gs.Name;
        return o;
    }

    /// <summary>
    /// Every button is greyed at once, before the server answers; a reply of state 1 starts their
    /// timers, and any other state turns them back on.
    /// </summary>
    void OnSkillPressed(IUIObject obj) {
        // Presses are dropped after DisableSkill or before Init. Without this check, a dead caster
        // could still send requests.
        if (!inited) { return; }
        GeneralSkillReactCtrl ctrl = ((IEZDragDrop)obj).Data as GeneralSkillReactCtrl;

        //置灰按钮
        for (int i = 0; i < scrollList.Count; i++) {
            GeneralSkillReactCtrl btnCtrl = ((IUIObject)scrollList.GetItem(i)).gameObject.GetComponent<GeneralSkillReactCtrl>();
            btnCtrl.SetBtnState(false);
        }

        // The request always names the army with prototype id 13 as the caster, together with the
        // pressed button's skill.
        BattleArmy army = battleManager.battle.Self.GetArmyByPrototypeId(13);
        SendGeneralReact(army, ctrl.gs);
    }

    void AddSkillEffectPrefab() {
        // Keys start at 1 and follow array order: element 0 gets key 1, so a reply of type 5 uses
        // element 4. Because each key is new, Add never collides.
        skillEffectPrefabMap = new Dictionary<int, GameObject>();

        int t = 1;
        foreach(GameObject prefab in skillEffectPrefabs) {
            skillEffectPrefabMap.Add(t++, prefab);
        }
    }

    void AddSkillEffect2Prefab() {
        // Built exactly like skillEffectPrefabMap: element 0 is key 1.
        skillEffect2PrefabMap = new Dictionary<int, GameObject>();

        int t = 1;
        foreach(GameObject prefab in skillEffect2Prefabs) {
            skillEffect2PrefabMap.Add(t++, prefab);
        }
    }

	public void SendGeneralReact(BattleArmy general, GeneralSkill gs) {
		// Packs the battle id, the caster's owner bcid and the skill id. The answer comes back
		// asynchronously through OnResponse under the same command number, 817.
		UJObject param = UJObject.NewInstance();
		param.PutLong("bid", battleManager.battle.id);
		param.PutLong("bcid", general.owner.bcid);
		param.PutInt("speid", gs.Id);
		client.SendViaSocket(817, param);
	}

    /// <summary>
    /// Receives every response from the shared client. A null payload is logged and dropped, and
    /// commands other than 817 are ignored here.
    /// </summary>
    void OnResponse(int cmd, UJObject param) {
		if(param == null) {
			Debug.LogWarning("Response Error.Class GeneralSkillPannelCtrl .cmd:" + cmd);
			return;
		}

		switch(cmd) {
			case 817:
				Recv_GeneralReact_Itnl(param);
				break;
		}
    }

	/// <summary>
	/// Only state 1 applies an effect; any other state logs the server message and turns the
	/// buttons back on unless the skills have been disabled.
	/// </summary>
	private void Recv_GeneralReact_Itnl(UJObject param) {
		// The state is read before anything else is parsed, because only state 1 carries a full
		// GeneralReact.
		int st = param.GetInt("state");
        switch(st) {
			case 1:
				GeneralReact gr = new GeneralReact();
				gr.LoadFromUJObject(param);
				// The name panel is looked up in the scene on every successful reply and must
				// exist, or ctrl.Init is called on null.
				SkillNameEffectPanel ctrl = FindObjectOfType(typeof(SkillNameEffectPanel)) as SkillNameEffectPanel;
				ctrl.Init(gr);
				// Types 2, 3 and 4 go to SelfEffect, 5 to SelfRecoverLife, 6 to TargetEffect and 1
				// to TargetBlood. Any other type shows only the skill name.
				if(gr.type == 2 || gr.type == 3 || gr.type == 4) {
					StartCoroutine(SelfEffect(gr));
				} else if(gr.type == 5) {
					StartCoroutine(SelfRecoverLife(gr));
				} else if(gr.type == 6) {
					StartCoroutine(TargetEffect(gr));
				} else if(gr.type == 1) {
					StartCoroutine(TargetBlood(gr));
				}
				break;
			default:
                Debug.LogWarning("Recv_GeneralReact_Itnl ST: " + st + "/" + param.GetUtfString("msg"));
				// Buttons greyed by OnSkillPressed are turned back on only while the panel is
				// still inited. After DisableSkill they stay off.
				if (inited) {
					for (int i = 0; i < scrollList.Count; i++) {
						GeneralSkillReactCtrl btnCtrl = ((IUIObject)scrollList.GetItem(i)).gameObject.GetComponent<GeneralSkillReactCtrl>();
						btnCtrl.SetBtnState(true);
					}
				}
				break;
		}
	}

	/// <summary>
	/// Handles buffs on the caster's own side. The caster, found by the reply's general id, may be
	/// the opponent. While its prototype-13 unit is alive, the sound and fire effect play and the
	/// coroutine waits 1.6 s, so the buff appears after the cast. With that unit dead or absent, it
	/// continues without waiting.
	/// </summary>
	private IEnumerator SelfEffect(GeneralReact gr) {
		//如果玩家是本次玩家
		BattlePlayer player = battleManager.battle.GetBattlePlayerByGeneralId(gr.generalId);
		PVPUnitCtrl genArmyCtrl = battleManager.GetPVPUnitById(player.GetArmyByPrototypeId(13).id);

		if(genArmyCtrl != null && !genArmyCtrl.Dead) {
			SoundManager.Instance.PlayGenSkill(Vector3.zero, gr.type);
            GameObject fireEff = Instantiate(genFireEffectPrefab) as GameObject;
            fireEff.transform.parent = genArmyCtrl.transform;
            fireEff.transform.localPosition = Vector3.zero;
            Destroy(fireEff, 1.0f);
			yield return new WaitForSeconds(1.6f);
		}

		// Only the local player's cooldowns restart, counting from now to the server's cdEndTime
		// for every button, not only the pressed one.
		if(player.Self) {
            for (int i = 0; i < scrollList.Count; i++) {
                GeneralSkillReactCtrl gsCtrl = ((IUIObject)scrollList.GetItem(i)).gameObject.GetComponent<GeneralSkillReactCtrl>();
                gsCtrl.SetBtnState(false);
                gsCtrl.InitTimer(gr.cdEndTime);
            }

            List<BattleArmy> armyList = player.armyList;
            foreach (BattleArmy army in armyList) {            //变更所有友军信息
                PVPUnitCtrl ctrl = battleManager.GetPVPUnitById(army.id);

                if (ctrl == null || ctrl.Dead) {
                    continue;
                }

                // Armies in the caster's list that the local player does not own are left out of
                // the buff.
                if (!army.owner.Self) {
                    continue;
                }

                // For type 4, armies with prototype 11, 9 or 12 get neither the stats, the tip nor
                // the effect.
                if(gr.type == 4 && (army.prototypeId == 11 || army.prototypeId == 9 || army.prototypeId == 12)) {
                    continue;
                }

                // Only type 4 changes army stats here; types 2 and 3 show the tip and effect only.
                if(gr.type == 4) {
                    army.ApplyGR(gr);
                }

                GameObject flyObj = Instantiate(battleManager.flyPickupPrefab[3]) as GameObject;
                flyObj.transform.position = ctrl.transform.position;
                FlyPickupTipCtrl flyCtrl = flyObj.GetComponent<FlyPickupTipCtrl>();
                flyCtrl.showTime = 3.0f;
                flyCtrl.speed = 2;

                // One line per positive percentage, rounded from a fraction: attackPer 0.15 gives
                // 15. Zero or negative values add no line, so the tip can be empty.
                string text = string.Empty;
                if (gr.attackPer > 0.0f) {
                    text += (string)(string.Format(I18NManager.Instance.GetProp("react.attack.tip"), Mathf.RoundToInt(gr.attackPer * 100)) + "\n");
                }
                if (gr.defencePer > 0.0f) {
                    text += (string)(string.Format(I18NManager.Instance.GetProp("react.defence.tip"), Mathf.RoundToInt(gr.defencePer * 100)) + "\n");
                }
                if (gr.moveSpeedPer > 0.0f) {
                    text += (string)(string.Format(I18NManager.Instance.GetProp("react.speed.tip"), Mathf.RoundToInt(gr.moveSpeedPer * 100)) + "\n");
                }
                flyCtrl.Init(text);

                GameObject go = Instantiate(skillEffectPrefabMap[gr.type]) as GameObject;
                go.transform.parent = ctrl.transform;
                go.transform.localPosition = Vector3.zero;
                // The effect lasts until the server's effect end time: effectEndTime 1030 and
                // curTime 1000 keep it for 30 seconds.
                double destoryTime = gr.effectEndTime - UserManager.curTime;
                Destroy(go, Convert.ToSingle(destoryTime));
            }
        } else {
            // When the opponent cast the buff, its live armies only get the visual effect; no
            // stats change on this side.
            List<BattleArmy> armyList = player.armyList;
            foreach (BattleArmy army in armyList) {            //变更所有友军信息
                PVPUnitCtrl ctrl = battleManager.GetPVPUnitById(army.id);

                if (ctrl == null || ctrl.Dead) {
                    continue;
                }

                if(gr.type == 4 && (army.prototypeId == 11 || army.prototypeId == 9 || army.prototypeId == 12)) {
                    continue;
                }

                GameObject go = Instantiate(skillEffectPrefabMap[gr.type]) as GameObject;
                go.transform.parent = ctrl.transform;
                go.transform.localPosition = Vector3.zero;
                double destoryTime = gr.effectEndTime - UserManager.curTime;
                Destroy(go, Convert.ToSingle(destoryTime));
            }
		}
	}

	/// <summary>
	/// Applies a heal. It plays the same cast delay as SelfEffect, then sets each matching army's
	/// health from the reply and not by adding locally.
	/// </summary>
	private IEnumerator SelfRecoverLife(GeneralReact gr) {
		//如果玩家是本次玩家
		BattlePlayer player = battleManager.battle.GetBattlePlayerByGeneralId(gr.generalId);
		PVPUnitCtrl genArmyCtrl = battleManager.GetPVPUnitById(player.GetArmyByPrototypeId(13).id);

		if(genArmyCtrl != null && !genArmyCtrl.Dead) {
			SoundManager.Instance.PlayGenSkill(Vector3.zero, gr.type);
            GameObject fireEff = Instantiate(genFireEffectPrefab) as GameObject;
            fireEff.transform.parent = genArmyCtrl.transform;
            fireEff.transform.localPosition = Vector3.zero;
            Destroy(fireEff, 1.0f);
			yield return new WaitForSeconds(1.6f);
		}

		if(player.Self) {
            for (int i = 0; i < scrollList.Count; i++) {
                GeneralSkillReactCtrl gsCtrl = ((IUIObject)scrollList.GetItem(i)).gameObject.GetComponent<GeneralSkillReactCtrl>();
                gsCtrl.SetBtnState(false);
                gsCtrl.InitTimer(gr.cdEndTime);
            }

            List<BattleArmy> armyList = player.armyList;
            foreach (BattleArmy army in armyList) {            //变更所有友军信息
                PVPUnitCtrl ctrl = battleManager.GetPVPUnitById(army.id);

                if (ctrl == null || ctrl.Dead) {
                    continue;
                }

                if (!army.owner.Self) {
                    continue;
                }

                RecoverArmy recovArmy = null;
                // A linear search for the reply entry whose aid equals this army's id; armies
                // without one are logged and skipped.
                foreach (RecoverArmy ra in gr.recoverArmyList) {
                    if (ra.aid == army.id) {
                        recovArmy = ra;
                        break;
                    }
                }
                if (recovArmy == null) {
                    Debug.Log("error " + gr.id + "/" + army.id);
                    continue;
                }
                int die = ctrl.maxHealth - ctrl.health;
                int rcrNum = recovArmy.recover;

                // The server's count replaces the health outright and is floored at zero: a count
                // of -3 sets 0.
                ctrl.SetHealth(Mathf.Max(0, recovArmy.count));

                GameObject flyObj = Instantiate(battleManager.flyPickupPrefab[0]) as GameObject;
                flyObj.transform.position = ctrl.transform.position;
                FlyPickupTipCtrl flyCtrl = flyObj.GetComponent<FlyPickupTipCtrl>();
                flyCtrl.showTime = 3.0f;
                flyCtrl.speed = 2;

                string text = string.Empty;
                // The tip shows the army's name and the recover amount from the reply.
                text += string.Format(I18NManager.Instance.GetProp("pve.drop.recoverlife.tip"), army.name, rcrNum);
                flyCtrl.Init(text);

                GameObject go = Instantiate(skillEffectPrefabMap[gr.type]) as GameObject;
                go.transform.parent = ctrl.transform;
                go.transform.localPosition = Vector3.zero;
                // The heal effect always lasts a fixed 5 seconds, unlike the buffs, which follow
                // effectEndTime.
                Destroy(go, 5.0f);
            }
        } else {
            // When the opponent healed, the local side updates its units' health and shows the
            // effect without a tip.
            List<BattleArmy> armyList = player.armyList;
            foreach (BattleArmy army in armyList) {            //变更所有友军信息
                PVPUnitCtrl ctrl = battleManager.GetPVPUnitById(army.id);

                if (ctrl == null || ctrl.Dead) {
                    continue;
                }

                RecoverArmy recovArmy = null;
                foreach (RecoverArmy ra in gr.recoverArmyList) {
                    if (ra.aid == army.id) {
                        recovArmy = ra;
                        break;
                    }
                }
                if (recovArmy == null) {
                    Debug.Log("error " + gr.id + "/" + army.id);
                    continue;
                }
                int die = ctrl.maxHealth - ctrl.health;
                int rcrNum = recovArmy.recover;

                ctrl.SetHealth(Mathf.Max(0, recovArmy.count));

                GameObject go = Instantiate(skillEffectPrefabMap[gr.type]) as GameObject;
                go.transform.parent = ctrl.transform;
                go.transform.localPosition = Vector3.zero;
                Destroy(go, 5.0f);
            }
		}
	}

	/// <summary>
	/// Handles a debuff on the enemy side. After the cast delay, a second effect is placed where a
	/// ray from the center of the main camera's view first hits a collider. If nothing is hit, that
	/// effect is skipped.
	/// </summary>
	private IEnumerator TargetEffect(GeneralReact gr) {
		BattlePlayer player = battleManager.battle.GetBattlePlayerByGeneralId(gr.generalId);
		PVPUnitCtrl genArmyCtrl = battleManager.GetPVPUnitById(player.GetArmyByPrototypeId(13).id);

		if(genArmyCtrl != null && !genArmyCtrl.Dead) {
			SoundManager.Instance.PlayGenSkill(Vector3.zero, gr.type);

            GameObject fireEff = Instantiate(genFireEffectPrefab) as GameObject;
            fireEff.transform.parent = genArmyCtrl.transform;
            fireEff.transform.localPosition = Vector3.zero;
            Destroy(fireEff, 1.0f);

			yield return new WaitForSeconds(1.6f);
		}

		Camera cam = battleManager.mainCam;
        Ray ray = cam.ScreenPointToRay(new Vector3(cam.pixelWidth/2, cam.pixelHeight/2));
        RaycastHit hitInfo;

        if (Physics.Raycast(ray, out hitInfo)) {
            GameObject o = Instantiate(skillEffect2PrefabMap[gr.type], hitInfo.point, Quaternion.identity) as GameObject;
        }

		if(player.Self) {
            for (int i = 0; i < scrollList.Count; i++) {
                GeneralSkillReactCtrl gsCtrl = ((IUIObject)scrollList.GetItem(i)).gameObject.GetComponent<GeneralSkillReactCtrl>();
                gsCtrl.SetBtnState(false);
                gsCtrl.InitTimer(gr.cdEndTime);
            }

            // Looks at every army in the battle, not just the caster's, and keeps those the local
            // player does not own.
            foreach (BattleArmy army in battleManager.battle.ArmyList) {            //变更所有目标军信息
                PVPUnitCtrl ctrl = battleManager.GetPVPUnitById(army.id);

                if (ctrl == null || ctrl.Dead) {
                    continue;
                }

                if (army.owner.Self) {
                    continue;
                }

                if (gr.type == 6 && (army.prototypeId == 11 || army.prototypeId == 9 || army.prototypeId == 12)) {
                    continue;
                }

                // Stats are applied only to armies whose owner is in BattlePlayer.LEFT state; the
                // others still get the tip and effect.
                if (army.owner.state == BattlePlayer.LEFT) {
                    army.ApplyGR(gr);
                }

                GameObject flyObj = Instantiate(battleManager.flyPickupPrefab[3]) as GameObject;
                flyObj.transform.position = ctrl.transform.position;
                FlyPickupTipCtrl flyCtrl = flyObj.GetComponent<FlyPickupTipCtrl>();
                flyCtrl.showTime = 3.0f;
                flyCtrl.speed = 2;

                string text = string.Empty;
                // moveSpeedPer is shown as an absolute value, so -0.3 appears as 30 in the slow
                // tip.
                text += (string)(string.Format(I18NManager.Instance.GetProp("react.reducespeed.tip"), Mathf.RoundToInt(Mathf.Abs(gr.moveSpeedPer * 100))) + "\n");
                flyCtrl.Init(text);

                GameObject go = Instantiate(skillEffectPrefabMap[gr.type]) as GameObject;
                go.transform.parent = ctrl.transform;
                go.transform.localPosition = Vector3.zero;
                double destoryTime = gr.effectEndTime - UserManager.curTime;
                Destroy(go, Convert.ToSingle(destoryTime));
            }
        } else {
            // When the opponent cast it, the local player's own live armies, minus prototypes 11,
            // 9 and 12, receive the debuff and effect.
            foreach (BattleArmy army in battleManager.battle.ArmyList) {            //变更所有目标军信息
                PVPUnitCtrl ctrl = battleManager.GetPVPUnitById(army.id);

                if (ctrl == null || ctrl.Dead) {
                    continue;
                }

                if (!army.owner.Self) {
                    continue;
                }

                if (gr.type == 6 && (army.prototypeId == 11 || army.prototypeId == 9 || army.prototypeId == 12)) {
                    continue;
                }

                army.ApplyGR(gr);

                GameObject go = Instantiate(skillEffectPrefabMap[gr.type]) as GameObject;
                go.transform.parent = ctrl.transform;
                go.transform.localPosition = Vector3.zero;
                double destoryTime = gr.effectEndTime - UserManager.curTime;
                Destroy(go, Convert.ToSingle(destoryTime));
            }
		}
	}

    /// <summary>
    /// After the cast delay, it spawns the second effect at the caster unit's position whenever
    /// that unit exists, even if dead. Only a local caster restarts the cooldowns. No army data
    /// changes here.
    /// </summary>
    private IEnumerator TargetBlood(GeneralReact gr) {
        BattlePlayer player = battleManager.battle.GetBattlePlayerByGeneralId(gr.generalId);
        PVPUnitCtrl genArmyCtrl = battleManager.GetPVPUnitById(player.GetArmyByPrototypeId(13).id);

        if(genArmyCtrl != null && !genArmyCtrl.Dead) {
            SoundManager.Instance.PlayGenSkill(Vector3.zero, gr.type);
            GameObject fireEff = Instantiate(genFireEffectPrefab) as GameObject;
            fireEff.transform.parent = genArmyCtrl.transform;
            fireEff.transform.localPosition = Vector3.zero;
            Destroy(fireEff, 1.0f);

            yield return new WaitForSeconds(1.6f);
        }

        if(genArmyCtrl != null) {
            GameObject go = Instantiate(skillEffect2PrefabMap[gr.type], genArmyCtrl.transform.position, Quaternion.identity) as GameObject;
        }

        if (player.Self) {
            for (int i = 0; i < scrollList.Count; i++) {
                GeneralSkillReactCtrl gsCtrl = ((IUIObject)scrollList.GetItem(i)).gameObject.GetComponent<GeneralSkillReactCtrl>();
                gsCtrl.SetBtnState(false);
                gsCtrl.InitTimer(gr.cdEndTime);
            }
        }
    }
}
