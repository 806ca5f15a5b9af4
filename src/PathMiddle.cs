/*
 * Plays a one-second effect: one second after PlayLottery it shows the object at full scale, moves
 * it along the path waypoints for 1 s, and sets its scale to zero when that second ends.
 */
using UnityEngine;
using System.Collections;

public class PathMiddle : MonoBehaviour  {
	public Transform[] path;
	
	void OnDrawGizmos () {
		iTween.DrawPath (path);
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void PlayLottery () {
		StartCoroutine (Move ());
	}
	
	private IEnumerator Move () {
		yield return new WaitForSeconds (1f);
		transform.localScale = Vector3.one;
		StartCoroutine (ScaleCtrl ());
		iTween.MoveTo (gameObject, iTween.Hash ("path", path, "time", 1, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "movetopath", false));
	}

	private IEnumerator ScaleCtrl () {
		yield return new WaitForSeconds (1f);
		transform.localScale = Vector3.zero;
	}
}
