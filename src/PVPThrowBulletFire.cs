/*
 * Launches a thrown bullet after Delay seconds. It spawns bulletPrefab at firePoint and passes it
 * the firing unit and the target's position at that moment, so the bullet flies to where the
 * target stood rather than following it. The bullet reports damage itself on impact.
 */
using UnityEngine;
using System.Collections;


public class PVPThrowBulletFire : MonoBehaviour, PVPSimpleWeapon 
{
	public float delay;
	public Transform firePoint;
	public GameObject bulletPrefab;
	
	public float Delay 
	{
		get { return delay; }
	}
	
	public void Fire(PVPUnitCtrl target) 
	{
		StartCoroutine(FireBullet(target));
	}
	
	IEnumerator FireBullet(PVPUnitCtrl target) 
	{
		yield return new WaitForSeconds(delay);
		if (target == null)
			yield break;
		
		PVPUnitCtrl killer = GetComponent<PVPUnitCtrl>();
		GameObject go = Spawner.Instance.Spawn(bulletPrefab, firePoint.position, firePoint.rotation);
		PVPThrowBulletCtrl ctrl = go.GetComponent<PVPThrowBulletCtrl>();
		ctrl.OnFire(killer, target.transform.position);
	}
}
