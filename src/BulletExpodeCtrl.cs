/*
 * Plays a short burst that grows and fades, then destroys itself. Awake turns off every child
 * particle emitter and gathers the materials whose names start with "tx_alpha". Explode turns the
 * emitters on and starts the timer. Over the next duration seconds, Update lerps the tint alpha
 * from 0.5 to 0 and the scale from minSize to maxSize. With the defaults, at 0.1 s the alpha is
 * 0.25 and the size is 0.6. Explode needs Awake to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// bullet expode effect controller, control scale & fade.
/// </summary>
public class BulletExpodeCtrl : MonoBehaviour,ExpodeCtrl {
	public float minSize = 0.4f;
	public float maxSize = 0.8f;
	
	
	/// <summary>
	/// Not reset by Explode, so a second call cannot restart the animation.
	/// </summary>
	private float lastTime;

	
	public float duration = 0.2f;
	
	private ParticleEmitter[] emitters;
	private Material[] materials;
	
	private bool running = false;
	
	// Use this for initialization
	void Awake () {
		emitters = transform.GetComponentsInChildren<ParticleEmitter>();
		foreach(ParticleEmitter emitter in emitters)
			emitter.emit = false;
			
		
		List<Material> list = new List<Material>();
		
		Renderer[] renders = transform.GetComponentsInChildren<Renderer>();
		foreach(Renderer render in renders)
		{
			foreach(Material mat in render.materials)
			{
				if(mat.name.StartsWith("tx_alpha"))
				{
					list.Add(mat);
				}
			}
		}
		
		materials = list.ToArray();
	}
	
	// Update is called once per frame
	void Update () {
		if(!running)
			return;
		
		lastTime+=Time.deltaTime;
		if(lastTime<duration)
		{
			float alpha = Mathf.Lerp(0.5f,0,lastTime/duration);
			foreach(Material mat in materials)
			{
				mat.SetColor("_TintColor",new Color(0.5f,0.5f,0.5f,alpha));
			}
			
			float size = Mathf.Lerp(minSize,maxSize,lastTime/duration);
			transform.localScale = new Vector3(size,size,size);
		}
		else
		{
			// Once destroyed, the object cannot be exploded again.
			running = false;
			
			Destroy (gameObject);
		}
	}
	
	#region ExpodeCtrl implementation
	public void Explode ()
	{
		running = true;
		foreach(ParticleEmitter emitter in emitters)
			emitter.emit = true;
	}

	public float Duration {
		get {
			return duration;
		}
		set {
			duration = value;
		}
	}
	#endregion
}
