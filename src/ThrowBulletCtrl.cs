/*
 * Moves a thrown projectile along an arc from its start point to a fixed target point, then deals
 * area damage there. Each Update moves it by interpolation plus a sine-shaped height. Once it is
 * within 0.1 of the target point, DetectTarget damages every enemy of the thrower inside radius on
 * the army, enemy and wall layers, then spawns the explosion and returns the projectile to the
 * Spawner.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThrowBulletCtrl : MonoBehaviour {

	public float rate = 0.2f;
	public float radius = 0.5f;
	public float lifeTime = 5f;
	public float trajectoryHeight = 1f;

	public GameObject explosionPrefab;

	PVEUnitCtrl killer;
	Vector3 targetPos;
	Vector3 source;
	bool firing = false;
	float time;

	public void OnFire(PVEUnitCtrl killer, Vector3 target)
	{
		this.killer = killer;
		this.targetPos = target;
		this.source = this.transform.position;
		firing = true;
		time = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!firing) return;
		
		time += Time.deltaTime;
		if(time > lifeTime)
		{
			Spawner.Instance.DestroyIt(gameObject);
		}
		
		// With rate 0.2 the flight takes 5 seconds; at time 2.5 the interpolation is at 0.5 and
		// the arc peaks at trajectoryHeight above the straight line.
		Vector3 pos = Vector3.Lerp(source, targetPos, time * rate);
		pos.y += trajectoryHeight * Mathf.Sin(Mathf.Clamp01(time * rate) * Mathf.PI);
		
		transform.LookAt(pos);
		transform.position = pos;
		
		DetectTarget();
	}
	
	void DetectTarget()
	{
		float tdist = Vector3.Distance(transform.position, targetPos);
		
		if(tdist > 0.1f)
		{
			return;
		}


		int layer = 1 << BattleLayer.ArmyLayer;
		layer |= 1 << BattleLayer.EnemyLayer;
		layer |= 1 << BattleLayer.WallLayer;
		
		List<PVEUnitCtrl> units = new List<PVEUnitCtrl>();
		Collider[] cols = Physics.OverlapSphere(transform.position, this.radius, layer);
		foreach(Collider col in cols)
		{
			PVEUnitCtrl ctrl = col.transform.GetComponent<PVEUnitCtrl>();
			// The Contains check stops an enemy with several colliders from being damaged more
			// than once.
			if(ctrl != null && killer.FightWith(ctrl) && ! units.Contains(ctrl))
			{
				units.Add(ctrl);
			}
		}
		
		foreach(PVEUnitCtrl ctrl in units)
		{
			int damage = killer.Attack(ctrl);
			ctrl.OnDamage(killer, damage);
		}
		
		firing = false;
		if(killer.unitInfo.prototypeId == 8 
		   || killer.unitInfo.prototypeId == 12)
		{
			SoundManager.Instance.PlayStoneExpode(killer.audio);
		}
		
		Spawner.Instance.Spawn(explosionPrefab, transform.position, transform.rotation);
		Spawner.Instance.DestroyIt(gameObject);
	}
}
