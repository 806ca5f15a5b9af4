/*
 * A stationary unit that shoots enemies through a SimpleWeapon on the same object. It stays
 * passive until the battle manager reports Running; OnBattleChanged then loads its AI policy, may
 * move it to another camp, and sets running. Each Update first tries the most-hated target, then
 * the nearest enemy within inspectRange. It fires only when the target is inside attack range,
 * outside the blind range and visible, and the cooldown has passed. Damage adds hate, spreads it
 * to related units and the policy's hate group, and updates the life bar; at zero health the
 * turret spawns a death effect and deactivates.
 */
using UnityEngine;

public class PVETurretUnitCtrl : HateBaseUnitCtrl, IAIPolicy
{
	public float inspectRange = 2f;
	public float punchDuration = 2f;
	public PVEUnitCtrl attackTarget;
	float lastPunchTime = 0f;

	public PVEAIPolicy policy;

	LifeBarCtrl lifeCtrl;
	SimpleWeapon weapon;

	public override void Awake()
	{	
		base.Awake();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// The handler is static, so every turret hears every group hate event; OnDisable removes
		// it so disabled turrets stop receiving them, and enabling adds it again.
		HateBaseUnitCtrl.OnGroupHateChanged += OnGroupHateChanged;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		HateBaseUnitCtrl.OnGroupHateChanged -= OnGroupHateChanged;
		running = false;
	}

	public override void OnInit ()
	{
		base.OnInit ();
		SetupBehavior();
		
		// InitAIPolicy can later replace this with a positive policy inspectRange.
		inspectRange = this.unitInfo.policeRange;
		transform.position = this.unitInfo.netTrans.Position;
		transform.localEulerAngles = this.unitInfo.netTrans.AngleRotation;

		// The gap between shots never drops below 2 seconds; an attackDuration of 0.5 still gives
		// 2.
		this.punchDuration = Mathf.Max(2, this.unitInfo.attackDuration);

		weapon = GetComponent(typeof(SimpleWeapon)) as SimpleWeapon;

		GameObject lifeGo = Instantiate(this.battleManager.GetLifebarPrefab(unitInfo)) as GameObject;
		lifeCtrl = lifeGo.GetComponent<LifeBarCtrl>();
		lifeCtrl.Init(unitInfo.name, unitInfo.prototypeId, camp);
		lifeCtrl.SetHealth(health);
		lifeCtrl.GetComponent<BillboardCtrl>().Init(this.transform, new Vector3(0,2.5f,0));
	}

	public override void OnBattleChanged ()
	{
		base.OnBattleChanged ();
		if(this.battleManager.state == PVEBattleManager.State.Running)
		{
			this.policy = this.battleManager.battle.GetPolicyById(this.unitInfo.policyId);
			this.InitAIPolicy(policy);
			running = true;
			
		}
		// Any other state leaves running as it was.
		if(this.battleManager.state == PVEBattleManager.State.Pause 
		   || this.battleManager.state == PVEBattleManager.State.Finished)
		{
			running = false;
		} 
	}

	// Update is called once per frame
	void Update () {
		if(!running) return;

		// Hate targets come first and plain inspection second. OnIdle is reached only when neither
		// step fired or is still firing.
		if(!OnHate())
		{
			if(!Inspect ())
			{
				OnIdle();
			}
		}
	}

	bool OnHate()
	{
		// While the weapon's delayed shot is pending, the current target is kept and the turret
		// reports itself busy.
		if(Firing(attackTarget))
		{
			return true;
		}

		attackTarget = GetMostHateTarget ();
		if(attackTarget == null || attackTarget.Dead)
		{
			return false;
		}

		Vector3 delta = (attackTarget.transform.position - this.transform.position);
		delta.y = 0;
		float dist = delta.magnitude;

		// A hated target that has left attack range is forgotten, and Inspect gets its turn this
		// frame.
		if(dist > unitInfo.attackRange)
		{
			ClearHate(attackTarget);
			return false;
		}

		if(CanSeeTarget(attackTarget))
		{

			// A target at exactly attackRange is neither cleared nor attacked.
			if(dist < unitInfo.attackRange )
			{
				DoAttack(attackTarget);
				return true;
			}
		}	
		
		return false;
	}

	bool Inspect()
	{
		if(Firing(attackTarget))
		{
			return true;
		}

		if(attackTarget == null || attackTarget.Dead)
		{
			attackTarget = SearchTarget(inspectRange);
			if(attackTarget == null || attackTarget.Dead)
			{
				return false;
			}
			// Finding a fresh target alerts every unit sharing this policy's hate group, this
			// turret included, since its own handler is subscribed too.
			if(policy != null && HateBaseUnitCtrl.OnGroupHateChanged != null)
			{
				HateBaseUnitCtrl.OnGroupHateChanged(this, attackTarget, policy.hateGroup, 1);
			}
		}

		Vector3 delta = (attackTarget.transform.position - this.transform.position);
		delta.y = 0;
		float dist = delta.magnitude;
		
		// inspectRange, not attack range, decides when an inspected target is dropped; a target
		// between the two ranges is kept but not shot.
		if(dist > inspectRange)
		{
			attackTarget = null;
			return false;
		}
		else if(dist < this.unitInfo.attackRange && CanSeeTarget(attackTarget))
		{

			{
				DoAttack(attackTarget);
				return true;
			}
		}

		return false;
	}

	bool OnIdle()
	{		
		return true;
	}

	bool Firing(PVEUnitCtrl target)
	{
		if(!InFire)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// True for weapon.Delay seconds after the last shot, the time the weapon waits before its shot
	/// lands.
	/// </summary>
	bool InFire
	{
		get
		{
			return Time.time < lastPunchTime + this.weapon.Delay;
		}
	}

	void DoAttack(PVEUnitCtrl target)
	{
		Vector3 delta = (target.transform.position - this.transform.position);
		delta.y = 0;
		float dist = delta.magnitude;
		
		delta /= dist;
		
		// Targets closer than attackBlindRange are skipped, and the cooldown is not used up for
		// them.
		if(InBlindRange(dist))
		{
			return;
		}
		
		// With punchDuration 2 and a last shot at time 10, the next shot can fire only after time
		// 12.
		if(Time.time > lastPunchTime + punchDuration)
		{	
			Fire (target);
			lastPunchTime = Time.time;
		}
	}
	
	bool InBlindRange(float dist)
	{
		if(dist < unitInfo.attackBlindRange)
		{
			return true;
		}
		
		return false;
	}

	public override void Fire (PVEUnitCtrl target)
	{
		SoundManager.Instance.PlayAttack(audio, unitInfo.prototypeId, unitInfo.model);
		SimpleWeapon weapon = GetComponent(typeof(SimpleWeapon)) as SimpleWeapon;
		weapon.Fire (target);
	}

	public override void OnDamage (PVEUnitCtrl killer, int damage)
	{
		if(Dead) return;

		// Hate goes to the attacker directly and to related units through ApplyHateRela; the hate
		// group gets a fixed value of 1 whatever the damage.
		AddHateTarget(killer, damage);

		ApplyHateRela(killer, damage);

		if(policy != null && HateBaseUnitCtrl.OnGroupHateChanged != null)
		{
			HateBaseUnitCtrl.OnGroupHateChanged(this, killer, policy.hateGroup, 1);
		}

		int newHealth = this.health - damage;

		// Clamped at 0, so 30 damage on 20 health sets 0 and triggers the death branch in
		// SetHealth.
		SetHealth(Mathf.Max(0, newHealth));

		Debug.Log (" get it ");
		// The floating damage number appears only while the turret survives the hit.
		if(!Dead)
		{
			// 实例化 flypickup tip预制
			GameObject go = Instantiate(battleManager.flyPickupPrefab[1]) as GameObject;
			go.transform.position = this.transform.position;
			FlyPickupTipCtrl ctrl = go.GetComponent<FlyPickupTipCtrl>();
			ctrl.showTime = 3f;
			ctrl.speed = 2f;
			ctrl.Init(string.Format("-{0}", damage));
		}
	}

	public override void SetHealth (int newHealth)
	{
		// The Health setter also updates the dead flag and unitInfo.count, which is why health
		// changes go through this method.
		this.Health = newHealth;

		lifeCtrl.SetHealth(health);
		
		if(this.Dead)
		{
			GameObject diePrefab = this.battleManager.LoadUnitDiePrefab(unitInfo, unitInfo.owner.Self);
			GameObject dieGo = (GameObject)GameObject.Instantiate(diePrefab, transform.position, transform.rotation);
			GameObject.Destroy(dieGo, 5f);
			SoundManager.Instance.PlayUnitDead(unitInfo.model, Vector3.zero );
			// Deactivating the object runs OnDisable, which unsubscribes both events and clears
			// running.
			lifeCtrl.gameObject.SetActiveRecursively(false);
			gameObject.SetActiveRecursively(false);
		}
	}

	void SetupBehavior()
	{
		this.gameObject.name = this.unitInfo.name;
		// The name is chosen from unitInfo.camp, but the layer is chosen from this.camp, which
		// Init may already have taken from the policy.
		if(this.unitInfo.camp == PVEArmy.CAMP_PLAYER)
		{
			this.gameObject.name = "self-"+this.unitInfo.name;
		}

		if(this.camp == PVEArmy.CAMP_NPC)
		{
			gameObject.layer = BattleLayer.EnemyLayer;
		}
		if(this.camp == PVEArmy.CAMP_FRIENDLY || this.camp == PVEArmy.CAMP_PLAYER)
		{
			gameObject.layer = BattleLayer.ArmyLayer;
		}
	}


	// ai policy
	public void InitAIPolicy(PVEAIPolicy policy)
	{
		if(policy == null)
		{
			Debug.LogWarning("no policy " + unitInfo.id + "/" + unitInfo.policyId);
			return;
		}
		this.policy = policy;

		int unitCamp = policy.camp;
		// 注意， 由于友军在pve_army中映射都映射为npc，因此在行为表中无法区分
		// 为了区分， monster_policy中buff_type = 3助威状态会表示该单位为友军
		// 因此， 此处需要做一些修改， 让友军abc配置成敌方阵营(2), 真正的阵营由unit来设置
		if(policy.camp == PVEArmy.CAMP_FRIENDLY)
		{
			unitCamp = PVEArmy.CAMP_PLAYER;
		}
		// Owner and camp change only when a player exists for the mapped camp; otherwise the unit
		// keeps its current owner and camp.
		PVEPlayer player = battleManager.battle.GetPlayerByType(unitCamp);
		if(player == null)
		{
			Debug.LogWarning("InitAIPolicy null player from camp " + policy.camp + "/" + unitCamp);
		}
		else{
			this.unitInfo.owner = player;
			// ChangeCamp receives policy.camp rather than the mapped unitCamp, so a friendly unit
			// keeps CAMP_FRIENDLY while its owner is the player side.
			ChangeCamp(policy.camp);
		}


		if(policy.inspectRange > 0)
		{
			this.inspectRange = policy.inspectRange;
		}
		
		if(!string.IsNullOrEmpty(policy.hateRelName))
		{
			// Each hate unit whose name matches hateRelName registers this turret through
			// AddHateRela.
			foreach(PVEUnitCtrl u in battleManager.battleUnits)
			{
				if(u.unitInfo.name.Equals(policy.hateRelName) && u is HateBaseUnitCtrl)
				{
					((HateBaseUnitCtrl)u).AddHateRela(this);
				}
			}
		}

	}

	void ChangeCamp(int camp)
	{
		this.camp = camp;
		if(this.camp == PVEArmy.CAMP_NPC)
		{
			gameObject.layer = BattleLayer.EnemyLayer;
		}
		if(this.camp == PVEArmy.CAMP_FRIENDLY || this.camp == PVEArmy.CAMP_PLAYER)
		{
			gameObject.layer = BattleLayer.ArmyLayer;
		}
		// lifeCtrl is created in OnInit, so this must run after it; re-initializing makes the life
		// bar show the new camp.
		lifeCtrl.Init(unitInfo.name, unitInfo.prototypeId, camp);
	}

	void OnGroupHateChanged(PVEUnitCtrl sender, PVEUnitCtrl target, int hateGroup, int hateValue)
	{
		// Events for any other group, and for groups of 0 or below, are ignored.
		if(hateGroup > 0 && policy != null && hateGroup == policy.hateGroup && this is HateBaseUnitCtrl)
		{
			((HateBaseUnitCtrl)this).AddHateTarget(target,  hateValue);
		}
	}
}
