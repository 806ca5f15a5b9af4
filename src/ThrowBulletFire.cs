/*
 * A weapon that waits delay seconds, then spawns bulletPrefab at firePoint and launches it at the
 * target's position at that moment, with this object's unit as the thrower.
 */
using UnityEngine;
using System.Collections;

public class ThrowBulletFire : MonoBehaviour, SimpleWeapon {
	public float delay = 0;
	public float Delay { get {return delay;} }
	
	public void Fire(PVEUnitCtrl target)
	{
		StartCoroutine(DoFire(target));
	}
	
	IEnumerator DoFire(PVEUnitCtrl target)
	{
		yield return new WaitForSeconds(delay);
		if (target == null)
			yield break;
		
		PVEUnitCtrl killer = GetComponent<PVEUnitCtrl>();
		GameObject go = Spawner.Instance.Spawn(bulletPrefab, firePoint.position, firePoint.rotation);
		ThrowBulletCtrl ctrl = go.GetComponent<ThrowBulletCtrl>();
		ctrl.OnFire(killer, target.transform.position);
	}

	public GameObject bulletPrefab;
	public Transform firePoint;
}
