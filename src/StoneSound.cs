using UnityEngine;
using System.Collections;

public class StoneSound : MonoBehaviour {

	
	// Use this for initialization
	void Start () {
		
		
		// Plays the attack sound on drop; the explosion sound follows 1.2s later.
		SoundManager.Instance.PlayAttack(audio, 8, -1);
		StartCoroutine(pSound());
			
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
	
	IEnumerator pSound()
	{

		yield return new WaitForSeconds(1.2f);
		SoundManager.Instance.PlayStoneExpode(audio);
		// Turns off the child collider after the impact, so the stone stops hitting troops while
		// it lingers before being destroyed.
		transform.FindChild("lq").transform.collider.enabled=false;
	}

}
