/*
 * Shows an answer option by tweening its object to full scale over half a second, and hides it by
 * shrinking it to zero scale.
 */
using UnityEngine;
using System.Collections;

public class AnswerOption : MonoBehaviour {

	UIButton btn;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void ShowOption () {
		iTween.ScaleTo(gameObject, new Vector3(1,1,1), 0.5f);
		btn = gameObject.GetComponent<UIButton>();
	}

	public void HideOption(){	
		StartCoroutine(_HideOption ());

	
	}

	IEnumerator _HideOption(){
		iTween.ScaleTo(gameObject, new Vector3(0,0,0), 0.5f);
		// Waits the same half second that the shrink tween takes.
		yield return new WaitForSeconds(0.5f);
	}





}
