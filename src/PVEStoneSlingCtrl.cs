/*
 * Runs a stationary sling unit under an AI policy and a hate table. Each frame Update first
 * attacks the most-hated target within attack range, then searches inspectRange for a target, and
 * otherwise does nothing. Only the child named body turns, never the unit itself. When the battle
 * is running, the policy from the battle sets owner, camp, layer, inspect range and hate
 * relations. A static group event spreads hate: finding a target or taking damage tells every
 * subscribed unit in the same hate group, this one included, to add hate for that target.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class PVEStoneSlingCtrl : HateBaseUnitCtrl, IAIPolicy
{
    public PVEUnitCtrl attackTarget;
    private float lastPunchTime = 0;
    /// <summary>
    /// Guards the rotate sound so the coroutine plays it at most once per 2 seconds.
    /// </summary>
    private bool playRotateAudio = false;

    /// <summary>
    /// Search radius: set from policeRange in OnInit and replaced by the policy's inspectRange when
    /// that is positive.
    /// </summary>
    public float inspectRange = 2.0f;
    public float punchDuration = 2.0f;
    public float rotateSpeed = 2.0f;

    /// <summary>
    /// Child transform named body; FaceIt and AimingAt turn and measure this, not the root.
    /// </summary>
    private Transform body;
    private Animation ani;
    private LifeBarCtrl lifeCtrl;
    private SimpleWeapon weapon;

    public PVEAIPolicy policy;

	public override void Awake()
	{
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed in OnEnable and removed in OnDisable; the handler ignores events until a
        // policy is set.
        HateBaseUnitCtrl.OnGroupHateChanged += OnGroupHateChanged;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // This unsubscribe also happens on death, because SetHealth deactivates the object.
        HateBaseUnitCtrl.OnGroupHateChanged -= OnGroupHateChanged;
        running = false;
    }

    public override void OnInit()
    {
        base.OnInit();

        // Names and layers the unit from its initial camp before the life bar exists. ChangeCamp
        // later needs lifeCtrl, so a policy can be applied only after OnInit.
        SetupBehavior();

        body = transform.FindChild("body");
        ani = GetComponentInChildren<Animation>();

        inspectRange = unitInfo.policeRange;

        //init position
        transform.position = unitInfo.netTrans.Position;
        transform.localEulerAngles = unitInfo.netTrans.AngleRotation;

        // The attack interval is at least 2 seconds.
        punchDuration = Mathf.Max(2, unitInfo.attackDuration);

        weapon = GetComponent(typeof(SimpleWeapon)) as SimpleWeapon;

        //init life bar
        GameObject obj = GameObject.Instantiate(battleManager.GetLifebarPrefab(unitInfo)) as GameObject;
        lifeCtrl = obj.GetComponent<LifeBarCtrl>();
        lifeCtrl.Init(unitInfo.name, unitInfo.prototypeId, camp);
        lifeCtrl.SetHealth(health);
        lifeCtrl.GetComponent<BillboardCtrl>().Init(transform, new Vector3(0, 2.5f, 0));
    }

    public override void OnBattleChanged()
    {
        base.OnBattleChanged();

        // Each time the state is Running when this is called, the policy is looked up and applied
        // again; unlike player units, Start does not begin the AI.
        if (battleManager.state == PVEBattleManager.State.Running)
        {
            policy = battleManager.battle.GetPolicyById(unitInfo.policyId);
            InitAIPolicy(policy); //由于要根据政策调整 camp,最后调用

            running = true;
        }

        if (battleManager.state == PVEBattleManager.State.Pause ||
            battleManager.state == PVEBattleManager.State.Finished)
        {
            running = false;
        }
    }

    private void Update()
    {
        if (!running) return;

        if (!OnHate() && !Inspect())
        {
            OnIdle();
        }
    }

    private bool OnHate()
    {
        //攻击当中
        if (Firing(attackTarget)) return true;

        // attackTarget is replaced by the most-hated target whenever the unit isn't firing, so
        // Inspect afterwards works on that target or searches anew.
        attackTarget = GetMostHateTarget();
        if (attackTarget == null || attackTarget.Dead) return false;

        Vector3 dir = attackTarget.transform.position - transform.position;
        dir.y = 0;

        float dist = dir.magnitude;

        // A hated target beyond attackRange loses its hate, and Inspect decides instead.
        if (dist > unitInfo.attackRange) 
        {
            ClearHate(attackTarget); //超过最大距离清除仇恨
            return false;
        }

        if (CanSeeTarget(attackTarget) && dist < unitInfo.attackRange) 
        {
            DoAttack(attackTarget);
            return true;
        }

        return false;
    }

    private bool Inspect()
    {
        //攻击当中
        if (Firing(attackTarget)) return true;

        //请示攻击
        if (attackTarget == null || attackTarget.Dead)
        {
            attackTarget = SearchTarget(inspectRange);
            if (attackTarget == null || attackTarget.Dead) 
            {
                return false;
            }
            else 
            {
                //通知集群
                if (policy != null && HateBaseUnitCtrl.OnGroupHateChanged != null) 
                {
                    // The broadcast reaches this unit too, so it adds 1 hate for the target and
                    // OnHate picks it up on later frames.
                    HateBaseUnitCtrl.OnGroupHateChanged(this, attackTarget, policy.hateGroup, 1);
                }
            }
        }

        Vector3 dir = attackTarget.transform.position - transform.position;
        dir.y = 0;

        float dist = dir.magnitude;
        // A target that left inspectRange is dropped; one still in range but out of attack range
        // or out of sight is kept without attacking.
        if (dist > inspectRange) 
        {
            attackTarget = null;
            return false;
        }

        if (dist < unitInfo.attackRange && CanSeeTarget(attackTarget)) 
        {
            DoAttack(attackTarget);
            return true;
        }

        return false;
    }

    private bool OnIdle()
    {
        return true;
    }

    public override void FaceIt(Vector3 faceDir, float rotateSpeed)
    {
        // A zero direction is skipped. The body turns by a fraction deltaTime × rotateSpeed each
        // frame and starts the rotate sound when it is more than 1 degree off.
        if (faceDir != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(faceDir, Vector3.up);
            body.rotation = Quaternion.Slerp(body.rotation, targetRotation, Time.deltaTime * rotateSpeed);

            if (Quaternion.Angle(body.rotation, targetRotation) > 1.0f && !playRotateAudio)
            {
                playRotateAudio = true;
                StartCoroutine(PlayRotateAudio());
            }
        }
    }

    private IEnumerator PlayRotateAudio()
    {
        SoundManager.Instance.PlaySlingRotate(audio);
        // The flag stays set for 2 seconds after the sound starts, which throttles repeats.
        yield return new WaitForSeconds(2);

        playRotateAudio = false;
    }

    private bool Firing(PVEUnitCtrl target)
    {
        // During the weapon delay after a shot, the body keeps turning toward the target and true
        // blocks new decisions.
        if (!InFire) return false;
        if (target == null) return false;

        Vector3 dir = target.transform.position - transform.position;
        dir.y = 0;
        dir.Normalize();

        FaceIt(dir, rotateSpeed);

        return true;
    }

    private bool InFire
    {
        get 
        {
            return Time.time < lastPunchTime + weapon.Delay;
        }
    }

    private void DoAttack(PVEUnitCtrl target)
    {
        Vector3 dir = target.transform.position - transform.position;
        dir.y = 0;

        float dist = dir.magnitude;
        dir /= dist;

        // Turns first, so a target outside the aim cone or in the blind range is still tracked.
        FaceIt(dir, rotateSpeed);

        //无法击中的盲区距离
        if (InBlindRange(dist)) return;

        //未瞄准目标
        if (!AimingAt(target)) return;

        //攻击间隔控制
        if (Time.time > lastPunchTime + punchDuration)
        {
            Fire(target);
            lastPunchTime = Time.time;
        }
    }

    public bool AimingAt(PVEUnitCtrl target) 
    {
        Vector3 dir = target.transform.position - transform.position;
        dir.y = 0;

        // The unit counts as aimed when the flattened direction is within 45 degrees of the body's
        // forward.
        return Vector3.Angle(body.transform.forward, dir) < 45.0f;
    }

    private bool InBlindRange(float dist)
    {
        if (dist < unitInfo.attackBlindRange) 
        {
            return true;
        }

        return false;
    }

    public override void Fire(PVEUnitCtrl target)
    {
        // Plays on the first Animation found among the children.
        ani.CrossFade("attack");

        //sound & attack
        SoundManager.Instance.PlayAttack(audio, unitInfo.prototypeId, unitInfo.model);
        SimpleWeapon weapon = GetComponent(typeof(SimpleWeapon)) as SimpleWeapon;
        weapon.Fire(target);
    }

    public override void OnDamage(PVEUnitCtrl killer, int damage)
    {
        if (Dead) return;

        // Hate from damage equals the damage dealt, while the group broadcast adds only 1.
        AddHateTarget(killer, damage);
        ApplyHateRela(killer, damage);

        //通知集群
        if (policy != null && HateBaseUnitCtrl.OnGroupHateChanged != null) 
        {
            HateBaseUnitCtrl.OnGroupHateChanged(this, killer, policy.hateGroup, 1);
        }

        int newHealth = health - damage;
        // Health floors at 0; the damage tip floats up from the unit only if it survived.
        SetHealth(Mathf.Max(0, newHealth));

        if (!Dead)
        {
            //fly pickup tips
            GameObject obj = GameObject.Instantiate(battleManager.flyPickupPrefab[1]) as GameObject;
            obj.transform.position = transform.position;

            FlyPickupTipCtrl tipCtrl = obj.GetComponent<FlyPickupTipCtrl>();
            tipCtrl.showTime = 3f;
            tipCtrl.speed = 2.0f;
            tipCtrl.Init(string.Format("-{0}", damage));
        }
    }

    public override void SetHealth(int newHealth)
    {
        Health = newHealth;
        lifeCtrl.SetHealth(health);

        // On death a die effect is left for 5 seconds and the life bar and unit are hidden, which
        // also unsubscribes from the group event through OnDisable.
        if (Dead)
        {
            GameObject obj = battleManager.LoadUnitDiePrefab(unitInfo, unitInfo.owner.Self);
            GameObject bbb = (GameObject)GameObject.Instantiate(obj, transform.position, transform.rotation);
            GameObject.Destroy(bbb, 5f);

            //sound
            SoundManager.Instance.PlayUnitDead(unitInfo.model, Vector3.zero);

            lifeCtrl.gameObject.SetActiveRecursively(false);
            gameObject.SetActiveRecursively(false);
        }
    }

    private void SetupBehavior()
    {
        gameObject.name = unitInfo.name;
        
        if (unitInfo.camp == PVEArmy.CAMP_PLAYER)
        {
			gameObject.name = "self-" + unitInfo.name;
        }
        
        // NPC units go on the enemy layer, which player input raycasts for targets. Friendly and
        // player units go on the army layer, and other camps keep their current layer.
        if (camp == PVEArmy.CAMP_NPC)
        {
            gameObject.layer = BattleLayer.EnemyLayer;
        }

        if (camp == PVEArmy.CAMP_FRIENDLY || camp == PVEArmy.CAMP_PLAYER)
        {
            gameObject.layer = BattleLayer.ArmyLayer;
        }
    }

    public void InitAIPolicy(PVEAIPolicy policy)
    {
        // Without a policy, owner, camp, layer and inspect range are left as they are.
        if (policy == null)
        {
            Debug.LogWarning(string.Format("no policy {0}/{1}", unitInfo.id, unitInfo.policyId));
            return;
        }
        this.policy = policy;

        //반전시키기 
        int newCamp = policy.camp;
        // A friendly policy is owned by the player of the player camp, while the unit's own camp
        // becomes friendly. For example, policy camp FRIENDLY gives the player-camp player as
        // owner, camp FRIENDLY and the army layer.
        if (policy.camp == PVEArmy.CAMP_FRIENDLY) 
        {
            newCamp = PVEArmy.CAMP_PLAYER;
        }

        //改玩家有关状态
        PVEPlayer player = battleManager.battle.GetPlayerByType(newCamp);
        // If no player matches, owner and camp are left unchanged.
        if (player == null)
        {
            Debug.LogWarning("InitAIPolicy null player from camp " + policy.camp + "/" + newCamp);
        }
        else 
        {
            unitInfo.owner = player;
            ChangeCamp(policy.camp);//阵营
        }

        //planar
        if (policy.inspectRange > 0)
        {
            this.inspectRange = policy.inspectRange;
        }

        //hate matrix
        if (!string.IsNullOrEmpty(policy.hateRelName))
        {
            // Registers this unit with every HateBaseUnitCtrl in battleUnits whose name equals
            // hateRelName.
            foreach (PVEUnitCtrl ctrl in battleManager.battleUnits)
            {
                if (ctrl.unitInfo.name.Equals(policy.hateRelName))
                {
                    if (ctrl is HateBaseUnitCtrl) 
                    {
                        ((HateBaseUnitCtrl)ctrl).AddHateRela(this);
                    }
                }
            }
        }
    }

    private void ChangeCamp(int camp)
    {
        this.camp = camp;

        if (this.camp == PVEArmy.CAMP_NPC)
        {
            gameObject.layer = BattleLayer.EnemyLayer;
        }

        if (this.camp == PVEArmy.CAMP_FRIENDLY || this.camp == PVEArmy.CAMP_PLAYER)
        {
            gameObject.layer = BattleLayer.ArmyLayer;
        }

        // Re-initialises the life bar so it reflects the new camp.
        lifeCtrl.Init(unitInfo.name, unitInfo.prototypeId, camp); //update life bar
    }

    private void OnGroupHateChanged(PVEUnitCtrl sender, PVEUnitCtrl target, int hateGroup, int hateValue)
    {
        // Group 0 or below means no group. Events count only after a policy is set and only for a
        // matching group, the sender's own included.
        if (hateGroup <= 0) return;//不处理
        if (policy == null) return;//not init yet
        if (hateGroup != policy.hateGroup) return;//不是同一组
        if (!(this is HateBaseUnitCtrl)) return;
        
        AddHateTarget(target, hateValue);
    }
}
