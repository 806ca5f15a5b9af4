/*
 * Runs one PVP army group made of several child pivots (soldier models) that share one health pool
 * and are moved and turned as a single unit. OnInit must run first: it collects the pivots, picks
 * the core pivot, places the group from its network transform and creates the life bar that
 * SetHealth later updates. OnBattleChanged switches control when the battle starts or ends: local
 * player input, remote network sync, or local AI once the owner has left. OnDamage takes the
 * server's remaining health, feeds the hate system for AI-run units, hides pivots as health falls
 * and handles death effects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Group unit whose visible soldiers are the ArmyPivotCtrl children; health loss is shown by
/// deactivating pivots in fifths of max health.
/// </summary>
public class PVPGroupUnitCtrl : PVPHateBaseUnitCtrl, IPVEGroupUnit
{
	/// <summary>
	/// Slerp factor per second used by FaceIt; larger values turn the pivots faster.
	/// </summary>
	public float rotateSpeed = 4.5f;
	
	/// <summary>
	/// All ArmyPivotCtrl children, filled in OnInit; SetHealth and FaceIt loop over this array.
	/// </summary>
	private ArmyPivotCtrl[] pivots;
	/// <summary>
	/// The last pivot with center set; used for the selection ring, aiming and damage popups.
	/// </summary>
	private ArmyPivotCtrl corePivot;
	private LifeBarCtrl lifeCtrl;
	
	public ArmyPivotCtrl[] Pivots {
		get { return pivots; }
	}
	
	public ArmyPivotCtrl CorePivot {
		get { return corePivot; }
	}
	
	public void ShowRing(bool enable) {
		CorePivot.ShowRing(enable);
	}

    /// <summary>
    /// Must run before SetHealth, FaceIt or AimingAt, since they use pivots, corePivot and lifeCtrl
    /// set here.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();
        
        pivots = GetComponentsInChildren<ArmyPivotCtrl>();
        // If several pivots have center set, the last one found wins.
        foreach(ArmyPivotCtrl ctrl in pivots) {
            if(ctrl.center) {
                corePivot = ctrl;
            }
        }
        transform.position = unitInfo.netTrans.Position;
        // Rotation goes on each pivot rather than the root, matching FaceIt, which also turns
        // pivots individually.
        foreach (ArmyPivotCtrl pivotCtrl in pivots) {
			pivotCtrl.transform.localEulerAngles = unitInfo.netTrans.AngleRotation;
		}
        
        GameObject obj = Instantiate(battleManager.GetLifebarPrefab(unitInfo)) as GameObject;
		lifeCtrl = obj.GetComponent<LifeBarCtrl>();
		lifeCtrl.Init(unitInfo.name, unitInfo.prototypeId, unitInfo.owner.Camp);
		lifeCtrl.SetHealth(health);
		// Keeps the life bar 2.5 units above the group's root.
		lifeCtrl.GetComponent<BillboardCtrl>().Init(transform, new Vector3(0f, 2.5f, 0f));
    }
    
    public override void OnBattleChanged()
    {
        base.OnBattleChanged();
        
        // Running wires up control for this unit; Finished turns every control and sync component
        // off.
        if (battleManager.state == BattleManager.State.Running) {
            SetupBehavior();
         } else if (battleManager.state == BattleManager.State.Finished) {
            OnFinished();
        }
    }
    
    /// <summary>
    /// Runs only for units of other players: JOIN hands the unit to network sync, LEFT hands it to
    /// local AI; any other owner state leaves the components as they are.
    /// </summary>
    public override void OnCtrlModeChanged()
    {
        if (unitInfo.owner.Self) {
            return;
        }
        // PVP: Join交由用户自由支配
        if (unitInfo.owner.state == BattlePlayer.JOIN) {
            gameObject.name = "remote " + unitInfo.name;
            // The remote player drives this unit, so local AI and sending are off and received
            // transforms are smoothed in.
            GetComponent<PVPAIUnitCtrl>().enabled = false;
            GetComponent<TransformSender>().enabled = false;
            GetComponent<TransformReceiver>().enabled = true;  
            GetComponent<TransformInterpolation>().enabled = true; 
        }
        if (unitInfo.owner.state == BattlePlayer.LEFT) {
            gameObject.name = "remote ai " + unitInfo.name;
            // With the owner gone, this client runs the unit's AI and sends its transform to the
            // others.
            GetComponent<PVPAIUnitCtrl>().enabled = true;
            GetComponent<TransformSender>().enabled = true;
            GetComponent<TransformReceiver>().enabled = false;
            GetComponent<TransformInterpolation>().enabled = false;  
        }
    }
    
    #region -- PVPUnitCtrl --
    /// <summary>
    /// Plays the attack animation and sound, then lets the weapon component fire at the target.
    /// </summary>
    public override void Fire(PVPUnitCtrl target)
    {
        GetComponent<PVEGroupUnitAnimationCtrl>().PlayAnimation("attack");
        SoundManager.Instance.PlayAttack(this.audio, unitInfo.prototypeId, unitInfo.model);
        PVPSimpleWeapon weapon = GetComponent(typeof(PVPSimpleWeapon)) as PVPSimpleWeapon;
        weapon.Fire(target);
    }
    
    /// <summary>
    /// remain is the server's health value and is the one applied; damage is used only for hate and
    /// for the popup text.
    /// </summary>
    public override void OnDamage(PVPUnitCtrl killer, int damage, long armyId, int remain)
    {
        if (Dead) {
            return;
        }
        
        // Hate is tracked only for AI-run units; the value 1 is broadcast to every subscriber of
        // OnGroupHateChanged in this unit's hate group.
        if (unitInfo.owner.state == BattlePlayer.LEFT) {
            AddHateTarget(killer, damage);
            ApplyHateRela(killer, damage);
        
            PVPAIUnitCtrl aiCtrl = GetComponent<PVPAIUnitCtrl>();
            if(aiCtrl != null && aiCtrl.policy != null && OnGroupHateChanged != null) {
                OnGroupHateChanged(this, killer, aiCtrl.policy.hateGroup, 1);
            }
        }
        
        int health = this.health - damage;
            
        // 检查兵卡血量和服务器上的血量，如果不同则取服务器上的血量.
        health = remain;
        SetHealth(Mathf.Max(0, health));
        if ( this.Dead ) {
            SoundManager.Instance.PlayUnitDead(unitInfo.model, Vector3.zero);
            // A positive armyId identifies an army; the killer's battle is searched for the
            // general with that id to pick the death reaction.
            if( armyId > 0 ) {
                int generalType = GetGeneralTypeByArmyId( killer, armyId );
                switch( generalType ) {
                    case 1: // general
                        if(unitInfo.owner.Self) {
                            GeneralSkillPanelCtrl skillPanel = GameObject.FindObjectOfType(typeof(GeneralSkillPanelCtrl)) as GeneralSkillPanelCtrl;
                            skillPanel.DisableSkill();
                        }
                        break;
                    case 2: // 武将
                        if( unitInfo.owner.Self ) {
                            GameObject  wnd = GameObject.Find("Battle Remain Time(Clone)");
                            if( wnd != null ) {
                                Transform contentPanel = wnd.transform.FindChild("Content Panel");
                                GameObject generalDeadTip = contentPanel.FindChild("generalDeadTip").gameObject;
                                if( generalDeadTip != null ) {
                                    FlyPickupTipCtrl fpt = generalDeadTip.AddComponent<FlyPickupTipCtrl>();
				                    fpt.flyText = contentPanel.FindChild("generalDeadTip").GetComponent<SpriteText>();
				                    fpt.showTime = 3;
				                    fpt.speed = 40;
				                    string tip = I18NManager.Instance.GetProp("pve.big.general.dead.tip");
				                    fpt.Init(tip);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            } else if(this.unitInfo.prototypeId == 13 && unitInfo.owner.Self) {
                Debug.Log("self gen die");
                GeneralSkillPanelCtrl skillPanel = GameObject.FindObjectOfType(typeof(GeneralSkillPanelCtrl)) as GeneralSkillPanelCtrl;
                skillPanel.DisableSkill();
            }
            // Hides the life bar and the whole group, pivots included.
            lifeCtrl.gameObject.SetActiveRecursively(false);
            gameObject.SetActiveRecursively(false);
        } else {
            // Survivors get a floating damage number at the core pivot, for example damage 30
            // shows "-30".
            GameObject obj = Instantiate(battleManager.flyPickupPrefab[1]) as GameObject;
			obj.transform.position = corePivot.transform.position;
			FlyPickupTipCtrl fly = obj.GetComponent<FlyPickupTipCtrl>();
			fly.showTime = 3;
			fly.speed = 2f;
			fly.Init(string.Format("-{0}", damage));
        }
    }
    
    /// <summary>
    /// Searches every player's general list for the first general whose AttData.baid equals armyId
    /// and returns its function value; returns -1 when none matches or the player list cannot be
    /// reached, the exception only being logged.
    /// </summary>
    public int GetGeneralTypeByArmyId(PVPUnitCtrl unitInfo, long armyId) {
        List<BattlePlayer> playerList = null;
        try {
            playerList = unitInfo.battleManager.battle.playerList;
        }catch(Exception ex) {
            Debug.Log("GetGeneralTypeByArmyId invoked error."+ex.ToString());
        }
        if( playerList != null ) {
            foreach(BattlePlayer p in playerList) {
                foreach(GeneralInfo info in p.generalList) {
                    if( info.AttData.baid == armyId ) {
                        return info.function;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Also pushes the value to the life bar and brings the pivots in line with it, so it is safe
    /// to call with rising as well as falling health.
    /// </summary>
    public override void SetHealth(int newHealth)
    {
        Health = newHealth;

        lifeCtrl.SetHealth(health);
        
        // Counts lost fifths of max health: with maxHealth 100 and health 55, 45 / 100 / 0.2 =
        // 2.25, floored to 2, so pivots with Id 1 and 2 die.
        int diedCount = Mathf.FloorToInt((float)(maxHealth - health) / maxHealth / 0.2f);
               foreach (ArmyPivotCtrl pivotCtrl in pivots) {
                   // At zero health every still-active pivot dies regardless of Id.
                   if (health <= 0) {
                       if (pivotCtrl.gameObject.active) {
                           PivotDie(pivotCtrl);
                       }
                   } else {
                       if (pivotCtrl.Id <= diedCount && pivotCtrl.gameObject.active) {
                           PivotDie(pivotCtrl);
                       }
                       // Healing above a threshold reactivates pivots whose Id is again above the
                       // lost count.
                       if (pivotCtrl.Id > diedCount && !pivotCtrl.gameObject.active) {
                           pivotCtrl.gameObject.SetActiveRecursively(true);
                       }
                   }
               }
    }
    
    /// <summary>
    /// Called every frame by the motor; each call moves every pivot only part of the way,
    /// Time.deltaTime * rotateSpeed, toward the target rotation.
    /// </summary>
    public override void FaceIt(Quaternion targetRotation)
    {
        foreach (ArmyPivotCtrl pivotCtrl in pivots) {
			pivotCtrl.transform.rotation = Quaternion.Slerp(pivotCtrl.transform.rotation, targetRotation, Time.deltaTime * rotateSpeed);
		}
    }

    /// <summary>
    /// True when the target lies within 45 degrees of the core pivot's forward, measured on the
    /// horizontal plane only.
    /// </summary>
    public override bool AimingAt(PVPUnitCtrl target)
    {
        Vector3 dir = target.transform.position - transform.position;
        dir.y = 0f;
        return Vector3.Angle(corePivot.transform.forward, dir) < 45f;
    }
    #endregion
    
    /// <summary>
    /// Hides the pivot and leaves a death model in its place, destroyed after 5 seconds.
    /// </summary>
    private void PivotDie(ArmyPivotCtrl ctrl) {
        ctrl.gameObject.SetActiveRecursively(false);
        GameObject prefab = battleManager.LoadUnitDiePrefab(unitInfo, unitInfo.owner.Self);
        GameObject dieModel = (GameObject)GameObject.Instantiate(prefab, ctrl.transform.position, ctrl.transform.rotation);
        GameObject.Destroy(dieModel, 5f);
    }
    
    /// <summary>
    /// Own units go on the army layer and take touch control plus transform sending; others go on
    /// the enemy layer and OnCtrlModeChanged picks remote sync or AI.
    /// </summary>
    private void SetupBehavior()
    {
        if (unitInfo.owner.Self) {
            gameObject.layer = BattleLayer.ArmyLayer;
            gameObject.name = "self " + unitInfo.name;
            GetComponent<TransformSender>().enabled = true;
            GetComponent<PVPPlayerUnitCtrl>().enabled = true;
        } else {
            gameObject.layer = BattleLayer.EnemyLayer;
            OnCtrlModeChanged();
        }
    }
    
    private void OnFinished()
    {
        GetComponent<PVPPlayerUnitCtrl>().enabled = false;
        GetComponent<PVPAIUnitCtrl>().enabled = false;
        GetComponent<TransformSender>().enabled = false;  
        GetComponent<TransformReceiver>().enabled = false;  
        GetComponent<TransformInterpolation>().enabled = false;
    }
}
