/*
 * Moves a thrown projectile along an arc from its spawn point to a fixed target position, then
 * reports area damage, spawns an explosion and hands itself back to Spawner. Update does nothing
 * until OnFire records the start point and resets the timer.
 */
using UnityEngine;

public class PVPThrowBulletCtrl : MonoBehaviour 
{
	public GameObject explosionPrefab;
	public float rate = 0.2f;
	public float radius = 0.5f;
	public float lifeTime = 5;
	public float trajectoryHeight = 1;
	private PVPUnitCtrl killer;
	private Vector3 targetPos;
	private Vector3 source;
	private bool firing;
	private float time;
	
	public void OnFire(PVPUnitCtrl killer, Vector3 target) 
	{
		this.killer = killer;
		this.targetPos = target;
		this.source = transform.position;
		firing = true;
		time = 0;
	}
	
	void Update() 
	{
		if(!firing)return;
			
		time += Time.deltaTime;
		if(time > lifeTime) 
		{
			Spawner.Instance.DestroyIt(gameObject);
		}
		
		// Progress is time * rate. With rate 0.2 the flight takes 5 seconds, and the sine term
		// peaks at trajectoryHeight when time is 2.5. Lerp clamps progress above 1 at the target.
		Vector3 pos = Vector3.Lerp(source, targetPos, time * rate);
		pos.y += trajectoryHeight * Mathf.Sin(Mathf.Clamp01(time*rate) * Mathf.PI);
		
		transform.LookAt(pos);
		transform.position = pos;
		
		DetectTarget();
	}
	
	private void DetectTarget()
	{
		float dist = Vector3.Distance(transform.position, targetPos);
		// Impact happens only within 0.1 units of the recorded target position.
		if(dist > 0.1f)return;
			
		if(killer.unitInfo.owner.Self || 
			!killer.unitInfo.owner.Self && killer.unitInfo.owner.state == BattlePlayer.LEFT 
		)
		{
			// Sends area damage centred on the impact point with the given radius, under the same
			// ownership rule as direct hits.
			killer.battleManager.SendDamage(killer.unitInfo.id, transform.position, radius);
		}
		
		firing = false;
		if(killer.unitInfo.prototypeId == 8 || killer.unitInfo.prototypeId == 12) 
		{
			SoundManager.Instance.PlayStoneExpode(killer.audio);
		}
		
		Spawner.Instance.Spawn(explosionPrefab, transform.position, transform.rotation);
		Spawner.Instance.DestroyIt(gameObject);
	}
}
