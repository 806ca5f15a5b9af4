/*
 * Fades every renderer under this object by writing the alpha of each cached material's "_Color".
 * FadeIn and FadeOut set the direction and restart the timer, and Update then steps the alpha once
 * per frame until the timer runs out.
 */
using UnityEngine;

public class FadeInFadeOut : MonoBehaviour
{
	public float timeStep = 0.05f;
	public float blendTime = 4;
	
	float currentAlpha = 1;
	float fading   = 1;
	float blend = 0;
	bool  running  = false;
	
	Material[] materials;
	string colorName = "_Color";
		
	void Start () 
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		materials = new Material[renderers.Length ];
		
		for(int i=0 ; i<renderers.Length ; i++)
		{
			Renderer ren= renderers[i];
			// Renderer.material returns a per-renderer material instance, so the fade does not
			// change shared materials; every material needs a "_Color" property.
			materials[i] = ren.material;
		}
	}
	
	public void FadeIn()
	{
		fading = 1;
		blend = 0;
		running = true;
	}
	
	public void FadeOut()
	{
		fading = -1;
		blend = 0;
		running = true;
	}
	
	void Update () 
	{
		if(!running)
			return ;
		
		// Progress is counted per frame, not per second: with the defaults the fade runs 4/0.05 =
		// 80 frames, and alpha moves 0.05/4 = 0.0125 per frame, for a full 0 to 1 sweep.
		blend += timeStep;
		
		if(fading>0)
			currentAlpha 	+= timeStep/blendTime;
		else
			currentAlpha 	-= timeStep/blendTime;
		
		// Alpha starts at 1, so a FadeIn before any FadeOut stays clamped at fully opaque.
		currentAlpha = Mathf.Clamp01(currentAlpha);
		
		for(int i=0 ; i<materials.Length ; i++)
		{
			Material mtl = materials[i];
			Color color = mtl.GetColor(colorName);
			color.a = currentAlpha;
			mtl.SetColor(colorName , color);
		}
		
		if(blend>=blendTime)
			running = false;
	}
}
