using UnityEngine;
using System.Collections;

/// <summary>
/// Hitscan weapon: damage lands delay seconds after Fire, with no projectile.
/// </summary>
public class RaycastFire : MonoBehaviour, SimpleWeapon {
	public float delay = 0;
	public GameObject explosionPrefab;
	public float Delay { get {return delay;} }
	
	public void Fire(PVEUnitCtrl target)
	{
		StartCoroutine(DoFire(target));
	}

	IEnumerator DoFire(PVEUnitCtrl target)
	{
		yield return new WaitForSeconds(delay);

		// The weapon must sit on the same object as the firing unit.
		PVEUnitCtrl killer = GetComponent<PVEUnitCtrl>();

		// If the target is dead by then, Attack returns 0 and the unit still gets OnDamage
		// with 0. If it is null or destroyed, the shot is dropped.
		if (target == null)
			yield break;
		int damage = killer.Attack(target);
		target.OnDamage(killer, damage);

		GameObject explosion = Spawner.Instance.Spawn(explosionPrefab, target.damagePoint.position, target.damagePoint.rotation);
	}
}
