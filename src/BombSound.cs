/*
 * Plays the bomb sound once when the object starts.
 */
using UnityEngine;

public class BombSound : MonoBehaviour {

	void Start () {
		SoundManager.Instance.PlayBomb(Vector3.zero);
	}

	void Update () {
	}
}
