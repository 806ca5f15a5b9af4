/*
 * An instant-hit weapon: after Delay seconds it reports damage from its own unit to the target and
 * spawns an explosion at the target's damage point. Damage is sent only when the firing unit
 * belongs to the local player, or to an opponent whose state is LEFT.
 */
using UnityEngine;
using System.Collections;

public class PVPRaycastFire : MonoBehaviour, PVPSimpleWeapon 
{
	public float delay;
	public GameObject explosionPrefab;
	
	public float Delay 
	{
		get { return delay; }
	}
	
	public void Fire(PVPUnitCtrl target) 
	{
		StartCoroutine(FireRaycast(target));
	}
	
	IEnumerator FireRaycast(PVPUnitCtrl target) 
	{
		yield return new WaitForSeconds(delay);
		// The target may have been destroyed during the wait, and then nothing is sent or spawned.
		if (target == null)
			yield break;
		
		PVPUnitCtrl killer = GetComponent<PVPUnitCtrl>();
		if(killer.unitInfo.owner.Self || 
			!killer.unitInfo.owner.Self && killer.unitInfo.owner.state == BattlePlayer.LEFT 
		)
		{
			killer.battleManager.SendDamage(killer.unitInfo.id, target.unitInfo.id);
		}
		Spawner.Instance.Spawn(explosionPrefab, target.damagePoint.position, target.damagePoint.rotation);
	}
}
