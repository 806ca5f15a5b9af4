/*
 * Moves its object along the path waypoints over 0.5 s and, 3 s later, along path2 over 0.6 s;
 * LotteryItemCtrl clears open on ruled-out cards so PlayLottery leaves them in place. The editor
 * gizmo draws only the first path.
 */
using UnityEngine;
using System.Collections;

public class Path : MonoBehaviour {
	public Transform[] path;
	public Transform[] path2;
	public bool open = true;

	void OnDrawGizmos () {
		iTween.DrawPath (path);
	}

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	public void PlayLottery () {
		if (open) {
			iTween.MoveTo (gameObject, iTween.Hash ("path", path, "time", 0.5f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "movetopath", false));
			StartCoroutine (Move ());
		}
	}

	private IEnumerator Move () {
		yield return new WaitForSeconds (3f);
		iTween.MoveTo (gameObject, iTween.Hash ("path", path2, "time", 0.6f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "movetopath", false));
	}
}
