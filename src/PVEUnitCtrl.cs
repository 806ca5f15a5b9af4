/*
 * Base class for battle units. It holds health, camp and the unitInfo record, and follows the
 * battle manager found at Awake. Init copies the record, takes the camp from the unit's policy
 * when one exists, sets health and maxHealth from the record's count, and then calls OnInit for
 * subclasses. It also supplies shared helpers: a nearest-enemy search, a line-of-sight test, the
 * camp rule for who fights whom, and Attack, which asks the battle object for a damage value.
 */
using UnityEngine;

public class PVEUnitCtrl : MonoBehaviour
{
	public int health;
	public int maxHealth;
	public PVEArmy unitInfo;
	public int camp;
	
	public PVEBattleManager battleManager;
	
	public Transform damagePoint;

	bool dead = false;
	bool runaway = false;

	public bool running = false;
	
	public virtual void Awake()
	{
		this.battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
		damagePoint = transform.FindChild("damage point");
	}

	protected virtual void OnEnable()
	{
		// Relies on battleManager having been found in Awake, which Unity runs before OnEnable.
		battleManager.OnBattleChanged += OnBattleChanged;
	}
	protected virtual void OnDisable()
	{
		battleManager.OnBattleChanged -= OnBattleChanged;
	}
	
	public void Init(PVEArmy unit)
	{
		this.unitInfo = unit;
		this.camp = unitInfo.camp;

		PVEAIPolicy policy = battleManager.battle.GetPolicyById(unitInfo.policyId);
		if(policy == null)
		{
			Debug.LogWarning("null policy while init unit " 
			                 + unitInfo.id + "/" + unitInfo.name + "/" + unitInfo.prototypeId);
		}
		else
		{
			this.camp = policy.camp;
		}


		// The record's count doubles as hit points, so a count of 0 makes the unit start out dead.
		this.health = this.maxHealth = this.unitInfo.count;
		dead = this.health <= 0;
		OnInit();
	}
	
	public virtual void OnInit()
	{
		
	}
	
	public virtual void OnBattleChanged()
	{
	}

	public virtual void Fire(PVEUnitCtrl target)
	{

	}
	
	public virtual void OnDamage(PVEUnitCtrl killer, int damage)
	{

	}
	
	// 用 SetHealth代替， 确保属性和显示同步
	public virtual void SetHealth(int newHealth)
	{

	}

	public virtual void FaceIt(Vector3 faceDir, float rotateSpeed)
	{
		
	}
	
	public int Attack(PVEUnitCtrl target)
	{
		// if target == null stops attact
		if(target == null || target.Dead)
		{
			return 0;
		}
		
		return battleManager.battle.Attack(this.unitInfo, target.unitInfo);
	}

	public bool Dead
	{
		get
		{
			// A unit that ran away counts as dead for targeting and damage checks, while the
			// stored dead flag keeps its own value.
			return this.dead || runaway;
		}
		set
		{
			this.dead = value;
		}
	}
	
	public bool Runaway
	{
		get
		{
			return runaway;
		}
		set
		{
			runaway = value;
		}
	}

	public int Health
	{
		get
		{
			return this.health;
		}
		set
		{
			this.health = value;
			this.dead = this.health <= 0;
			// Writing health back into unitInfo.count keeps the record in step with the unit.
			this.unitInfo.count = this.health;
		}
	}

	public PVEUnitCtrl SearchTarget(float radius)
	{
		int target = -1;
		float minDist = -1;
		for(int i = 0; i < battleManager.battleUnits.Count; i++)
		{
			PVEUnitCtrl unit = battleManager.battleUnits[i];
			if(unit.Dead) continue;
			if(!FightWith(unit)) continue;
			
			Vector3 delta = (unit.transform.position - this.transform.position);
			delta.y = 0;
			float dist = delta.magnitude;
			
			// 在半径内
			if(dist > radius) continue;
			
			// Keeps the nearest enemy within radius; on equal distance the unit earlier in
			// battleUnits wins.
			if(target == -1 || dist < minDist)
			{
				target = i;
				minDist = dist;
			}
		}
				
		if(target != -1)
		{
			return battleManager.battleUnits[target];
		}
		else
		{
			return null;
		}
	}
	
	public bool CanSeeTarget(PVEUnitCtrl target)
	{
		Vector3 deltaNormal = target.transform.position - this.transform.position;
		
		RaycastHit hit;
		// The ray runs from this unit toward the target over their full distance. Only a first hit
		// tagged "obstacle" on a layer other than this unit's blocks sight.
		if(Physics.Raycast(this.transform.position, deltaNormal, out hit, deltaNormal.magnitude))
		{
			if(hit.transform.gameObject.layer != this.gameObject.layer
				&& hit.transform.tag.Equals("obstacle"))
			{
				return false;
			}
		}
		
		return true;
	}
	
	public bool FightWith(PVEUnitCtrl target)
	{
		// NPCs fight every other camp, while player and friendly units fight only NPCs, so those
		// two never fight each other.
		if(camp == PVEArmy.CAMP_NPC && target.camp != PVEArmy.CAMP_NPC)
		{
			return true;
		}
		
		if(camp == PVEArmy.CAMP_PLAYER && target.camp == PVEArmy.CAMP_NPC)
		{
			return true;
		}
		
		if(camp == PVEArmy.CAMP_FRIENDLY && target.camp == PVEArmy.CAMP_NPC)
		{
			return true;
		}
		
		return false;
	}
	
	
	void LateUpdate()
	{
		// Pins every unit to height 0 after all Update movement.
		transform.position = new Vector3(transform.position.x, 0, transform.position.z);
	}
}
