/*
 * Controls one falling gold pickup and the shadow under it. Start records the starting height of
 * the "Gold" child and makes the "alpha" shadow transparent. Each frame the shadow darkens as the
 * gold falls. Once the gold is below height 1, a timer waits 2 seconds, then fades fadeObject's
 * material over about 4 seconds before removing the whole object.
 */
using UnityEngine;

public class DestroyGold : MonoBehaviour {
	float goldY;
	float lastTime;

	float currentTime;
	bool fadeOn;
	bool fadeOff;

	public GameObject fadeObject;
	Material fadeMat;
	float duration=4f;
	// Use this for initialization
	void Start () {
		// Reference height for the shadow formula below, so the gold must start above y = 0.
		goldY=transform.FindChild("Gold").transform.position.y;	
	transform.FindChild("goldAlpha").transform.FindChild("alpha").renderer.material.color=new Color(0f,0f,0f,0f);
	
		fadeMat = fadeObject.transform.renderer.material;
	}
	
	// Update is called once per frame
	void Update () {
		
		if( transform.FindChild("Gold")==null)
				{
					Destroy(gameObject);
				}
		
		if(transform.FindChild("Gold")!=null)
		{
		
				// Below height 1 the gold counts as landed. A 6-second removal is scheduled each
				// frame as a fallback to the fade.
				if(transform.FindChild("Gold").transform.position.y<1f)
				{
					Destroy(gameObject,6f);
					currentTime+=Time.deltaTime;
					
				// fadeOn makes this switch happen only once. After it, lastTime drives the fade.
				if (currentTime>2f && fadeOn==false)
				{
					fadeOn=true;
					fadeOff=true;
					currentTime=0f;
				}
				
				if(fadeOff==true)
				{
					lastTime+=Time.deltaTime;
						if(lastTime<duration)
						{
							// Alpha goes from 1 to 0 over duration. For example, lastTime 2 gives
							// 1 - 2/4 = 0.5.
							float alphaNow=Mathf.Lerp(1, 0, lastTime/(duration+0f));
							fadeMat.SetColor("_TintColor", new Color(0.5f,0.5f,0.5f,alphaNow));
						}
						
						if(lastTime>3.9f && gameObject!=null)
						{
							

							Destroy(gameObject);
						}
						
				}
				
				
				
				}
				// Shadow alpha is 1.2 * (1 - y / goldY). With goldY 10, y 5 gives 0.6 and y 0
				// gives 1.2.
				transform.FindChild("goldAlpha").transform.FindChild("alpha").renderer.material.color=new Color(0,0,0,1.2f*(1-transform.FindChild("Gold").transform.position.y/goldY));

		}
		
	}
}
