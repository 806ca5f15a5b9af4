/*
 * A passive wall unit that never attacks but takes part in the hate system. While enabled it
 * listens to the shared group hate event. When the battle manager reports Running, it loads its AI
 * policy and links itself to the units named by the policy's hateRelName. When damaged it adds
 * hate against the attacker, passes it on to related units and its hate group, lowers health and
 * shows a floating damage number. At zero health it plays the death sound, spawns
 * dieExplosionPrefab and deactivates itself and its life bar.
 */
using UnityEngine;

public class PVEWallUnitCtrl : HateBaseUnitCtrl
{	
	// prefab
	public GameObject dieExplosionPrefab;

	LifeBarCtrl lifeCtrl;
	public PVEAIPolicy policy;

	public override void Awake()
	{	
		base.Awake();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// The event is static and shared by all hate units; the matching removal in OnDisable
		// stops a disabled wall from collecting hate.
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
		transform.position = this.unitInfo.netTrans.Position;
		transform.localEulerAngles = this.unitInfo.netTrans.AngleRotation;
		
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

	public override void OnDamage (PVEUnitCtrl killer, int damage)
	{
		if(Dead) return;
		
		AddHateTarget(killer, damage);
		
		ApplyHateRela(killer, damage);
		
		if(policy != null && HateBaseUnitCtrl.OnGroupHateChanged != null)
		{
			// The group receives a fixed hate of 1, however large the damage.
			HateBaseUnitCtrl.OnGroupHateChanged(this, killer, policy.hateGroup, 1);
		}

		int newHealth = this.health - damage;

		// Clamped at 0, so a hit larger than the remaining health ends at exactly 0 and the death
		// branch in SetHealth runs.
		SetHealth(Mathf.Max(0, newHealth));
		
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
		this.Health = newHealth;


		lifeCtrl.SetHealth(health);
		
		if(this.Dead)
		{
			SoundManager.Instance.PlayUnitDead(unitInfo.model, Vector3.zero );
			Instantiate(dieExplosionPrefab, transform.position, Quaternion.identity);
			lifeCtrl.gameObject.SetActiveRecursively(false);
			// Deactivation runs OnDisable, which unsubscribes from both events.
			gameObject.SetActiveRecursively(false);

		}
	}

	void SetupBehavior()
	{
		this.gameObject.name = this.unitInfo.name;
		// The name is chosen from unitInfo.camp and the layer from this.camp, which Init may have
		// taken from the policy.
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
		// Unlike the turret, the wall keeps its camp and owner whatever camp the policy names.
		this.policy = policy;


		if(!string.IsNullOrEmpty(policy.hateRelName))
		{
			foreach(PVEUnitCtrl u in battleManager.battleUnits)
			{
				if(u.unitInfo.name.Equals(policy.hateRelName) && u is HateBaseUnitCtrl)
				{
					((HateBaseUnitCtrl)u).AddHateRela(this);
				}
			}
		}
		
	}

	void OnGroupHateChanged(PVEUnitCtrl sender, PVEUnitCtrl target, int hateGroup, int hateValue)
	{
		// Only events for this wall's own positive hate group add hate, including events the wall
		// itself raised.
		if(hateGroup > 0 && policy != null && hateGroup == policy.hateGroup && this is HateBaseUnitCtrl)
		{
			((HateBaseUnitCtrl)this).AddHateTarget(target,  hateValue);
		}
	}
}
