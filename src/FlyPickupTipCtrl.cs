/*
 * Floating pickup tip: once Init sets the text, it drifts up at speed units per second, asks any
 * FadeInFadeOut in the scene to fade out, and is destroyed after showTime seconds.
 */
using UnityEngine;

public class FlyPickupTipCtrl : MonoBehaviour {
	
	public SpriteText flyText;
	
	public float speed = 3f;
	
	public float showTime = 10f;
	
	private bool inited = false;
	
	private FadeInFadeOut fadeCtrl;
	void Awake(){
		fadeCtrl = (FadeInFadeOut)Object.FindObjectOfType(typeof(FadeInFadeOut));
	}
	// Update is called once per frame
	void Update () {
		if(!inited){
			return;
		}
		transform.Translate(Vector3.up * speed * Time.deltaTime);
	}
	
	public void Init(string text){
		flyText.Text = text;
		inited = true;
		if(fadeCtrl != null){
			fadeCtrl.FadeOut ();
		}
		Destroy(gameObject, showTime);
	}
}
