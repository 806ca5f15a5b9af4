/*
 * Timed rain effect: Init starts a countdown and Update calls OnSunshine once duration passes,
 * which stops the child particle emitters and destroys the object three seconds later.
 */
using UnityEngine;

public class BattleRainCtrl : MonoBehaviour {
	private float rainTime;
	public float duration=2f;
	private bool running;
	public void Init(float dur){
		duration=dur;
		rainTime=0f;	
		running=true;
	}
	
	void Update () {
		if (!running){
			return;
		}
		rainTime += Time.deltaTime;
		if(rainTime>duration){
			OnSunshine();
		}
	}
	public void OnSunshine(){
		running=false;
		ParticleEmitter[] pcs= this.GetComponentsInChildren<ParticleEmitter>();
		foreach (ParticleEmitter pc in pcs)
		{
			pc.emit=false;	
		}	
		GameObject.Destroy(this.gameObject,3f);
	}
}
