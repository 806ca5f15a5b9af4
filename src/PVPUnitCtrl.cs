/*
 * Base class for battle units. It holds the unit info, the health values and a reference to the
 * BattleManager, and offers virtual hooks for concrete units plus shared targeting helpers. Init
 * copies the army count into health and maxHealth and then calls OnInit. The Health setter writes
 * health back to unitInfo.count and updates dead. Battle state changes reach OnBattleChanged only
 * while the unit is enabled.
 */
using UnityEngine;

public class PVPUnitCtrl : MonoBehaviour 
{
	public int health;
	public int maxHealth;
	
	public BattleArmy unitInfo;
	public BattleManager battleManager;
	public Transform damagePoint;
	protected bool dead;
	
	public void Awake()
	{
		// Awake runs before OnEnable, which needs battleManager to subscribe.
		battleManager = FindObjectOfType(typeof(BattleManager)) as BattleManager;
		damagePoint = transform.FindChild("damage point");
	}
	
	void OnEnable() 
	{
		battleManager.OnBattleChanged += OnBattleChanged;
	}
	
	void OnDisable() 
	{
		battleManager.OnBattleChanged -= OnBattleChanged;
	}
	
	public void Init(BattleArmy unit) 
	{
		unitInfo = unit;
		// The army count is the unit's health, so a count of 0 starts the unit dead.
		health = maxHealth = unitInfo.count;
		dead = health <= 0;
		OnInit();
	}
	
	public virtual void OnInit() 
	{

	}
	
	public virtual void OnBattleChanged()
	{
	}
	
	public virtual void OnCtrlModeChanged()
	{
	}
	
	public virtual void Fire(PVPUnitCtrl target) 
	{
	}
	
	public virtual void OnDamage(PVPUnitCtrl killer, int damage, long armyId, int remain)
	{
	}
	
	public virtual void SetHealth(int newHealth)
	{
	}
	
	public virtual void FaceIt(Quaternion targetRotation) 
	{
	}
	
	public virtual bool AimingAt(PVPUnitCtrl target){
		return true;
	}
	
	public bool Dead {
		get { return dead; }
		set { dead = value; }
	}
	
	public int Health 
	{
		get { return health; }
		set
		{
			health = value;
			dead = (health<=0);
			// Writing health back keeps the shared army data in step with damage taken.
			unitInfo.count = health;
		}
	}
	
	public PVPUnitCtrl SearchTarget(float radius) 
	{
		int result = -1;
		float lastDist = -1;
		for(int i=0; i<battleManager.battleUnits.Count; ++i)
		{
			PVPUnitCtrl unit = battleManager.battleUnits[i] as PVPUnitCtrl;
			if(unit == null)continue;
			if(unit.Dead)continue;
			if(!FightWith(unit))continue;
			
			Vector3 dir = unit.transform.position - transform.position;
			dir.y = 0;
			float dist = dir.magnitude;
			if(dist > radius) continue;
			
			// Picks the nearest living enemy by horizontal distance within radius; when distances
			// tie, the earlier list entry wins.
			if(result == -1 || dist < lastDist)
			{
				result = i;
				lastDist = dist;
			}
		}
		if(result != -1)
		{
			return battleManager.battleUnits[result] as PVPUnitCtrl;
		}
		
		return null;
	}
	
	public bool CanSeeTarget(PVPUnitCtrl target) 
	{
		Vector3 dir = target.transform.position - transform.position;
		RaycastHit hit;
		if(Physics.Raycast(transform.position, dir, out hit, dir.magnitude)) 
		{
			// Only the first hit counts, and only when it is tagged "obstacle" and sits on a
			// different layer from this unit; own-layer objects never block sight.
			if(hit.transform.gameObject.layer != gameObject.layer && hit.transform.CompareTag("obstacle"))
			{
				return false;
			}
		}
		
		return true;
	}
	
	public bool FightWith(PVPUnitCtrl target) 
	{
		// Units are enemies when their owners differ.
		return unitInfo.owner != target.unitInfo.owner;
	}
	
	void LateUpdate() 
	{
		// Pins every unit to ground height after all Update movement in the frame.
		transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
	}
	
	void OnDrawGizmos()
	{
		if(unitInfo!=null) {
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(transform.position, unitInfo.attackRange);
		}
	}
}
