using UnityEngine;

/// <summary>
/// blood item
/// </summary>
public class BloodCtrl : MonoBehaviour {
	public SpriteText tip;
	
	private bool inited;
	private float speed = 30;
	private float duration = 3;
	
	// Update is called once per frame
	void Update () {
		if(inited){
			transform.Translate(Vector3.up*speed*Time.deltaTime);
			
		}
	}
	
	/// <summary>
	/// Shows the loss as a negative number, floats upward at 30 units per second and removes itself
	/// after 3 seconds.
	/// </summary>
	public void Init(int delta){
		
		inited = true;
		tip.Text = string.Format("-{0}",delta);
		
		Destroy (gameObject,duration);
	}
}
