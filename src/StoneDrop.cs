/*
 * Turns presses on a button into stone drops on the ground, sized by how long the press lasts. A
 * TAP event starts the timer, which Update advances while tap is true, and records the ground
 * point. An input event between 0.3 and 1.0 seconds shows a press particle. Releasing before 0.3
 * seconds drops a small stone with a ring effect, and releasing between 0.3 and 1.6 seconds drops
 * a normal stone at the recorded point. An event after 1.0 seconds drops the big stone.
 */
using UnityEngine;
using System.Collections;

public class StoneDrop : MonoBehaviour {
public GameObject stonePrefab;
 public GameObject stonePrefabBig;
 public MyCamera myCamera;
 public Camera uiCamera;
 public UIButton myButton;
 private float time;
 private bool once=true;
 private bool tap=false;
 private Vector3 uiPosition;
 private Vector3 bigStonePos;
 private Vector3 newPos;
 public GameObject particlePress;
 private GameObject particleIns;
 public GameObject ring;
 public GameObject ringPress;
 
 
 // Use this for initialization
 void Start () {
		myButton.AddInputDelegate (OnInput);

		time=0f;
	}

 
 void Awake () {

	}
 
 private void OnInput (ref POINTER_INFO ptr)
 {	
	 	// Checked first. It resets time to 0 and stops the timer, so the release branches later in
	 	// this call see time 0 and do nothing.
	 	if (time>1.0f)
		{
						Ray ray = myCamera.camera.ScreenPointToRay (ptr.devicePos);
				 
						RaycastHit hit;
						// Bit mask so the raycast hits only the ground layer.
						int layerMask = 1 << BattleLayer.GroundLayer;
				 
						if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask)) {
								GameObject stone;
								stone = Instantiate (stonePrefabBig, bigStonePos, Quaternion.identity) as GameObject;
								Destroy (stone, 2.0f);
								if (particleIns != null)
								{
										Destroy (particleIns);
								}
						}  
						
						Instantiate(ringPress,newPos,Quaternion.identity);
						time=0f;
						tap=false;
						
				}
				
				
		// once keeps this to a single particle per press. Update sets once again after the
		// particle is gone.
		if (time>0.3f && time<1.0f )
				{
								Ray ray = myCamera.camera.ScreenPointToRay (ptr.devicePos);
				 
								RaycastHit hit;
								int layerMask = 1 << BattleLayer.GroundLayer;
								if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask)) {
					
										// Uses the screen position saved at the tap.
										newPos = myCamera.uiCamera.ScreenToWorldPoint (uiPosition); 
						
					
										if(once) {

										particleIns = Instantiate (particlePress, newPos, Quaternion.identity) as GameObject;
				
										once = false;
										}
										
								}
				}

				
		// Start of a press. The timer runs from here and the hit point becomes the drop spot for
		// the timed branches.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			
		{
						tap=true;
			
						Ray ray = myCamera.camera.ScreenPointToRay (ptr.devicePos);
				 
						RaycastHit hit;
						int layerMask = 1 << BattleLayer.GroundLayer;
						if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask)) {
								uiPosition = myCamera.camera.WorldToScreenPoint (hit.point);
						}
						
		bool dada=true;
						if(dada)
					 {
						 	bigStonePos=hit.point;
					}
				
		}
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS_UP||ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS||ptr.evt==POINTER_INFO.INPUT_EVENT.MOVE_OFF_TARGET)
		{
			
			
			// For example, a 0.5-second hold shows the particle, and releasing removes it and
			// drops a normal stone at the tap point.
			if(time<1.6f &&time>0.3f &&particleIns!=null && time<1.6f)
			{
				
				if(time>0.3f &&time<1.6f)
				{	
					
					Destroy(particleIns);//在某个范围之内可以松手
											
				time=0f;
				GameObject stone;
				Ray ray = myCamera.camera.ScreenPointToRay (ptr.devicePos);
				 
				RaycastHit hit;
				int layerMask = 1 << BattleLayer.GroundLayer;
				if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask)) {
					stone = Instantiate (stonePrefab, bigStonePos, Quaternion.identity) as GameObject;
									
					Destroy(stone, 2.0f);
					}
					
				}
				
				tap=false;
				once=false;
				time=0f;
                
			}
		}	
		
		
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS_UP||ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			 tap=false;
			
			// time 0 means no timed press is active, so only a real short press drops the small
			// stone.
			if(time<0.3f &&time!=0f)
  			
			{
				Debug.Log("small");
			GameObject a;
			Ray ray = myCamera.camera.ScreenPointToRay (ptr.devicePos);
				 
			RaycastHit hit;
			int layerMask = 1 << BattleLayer.GroundLayer;
			if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask)) {
				uiPosition = myCamera.camera.WorldToScreenPoint (hit.point);
                 Vector3 newPos=myCamera.uiCamera.ScreenToWorldPoint(uiPosition);
				GameObject cc;
				cc=Instantiate(ring,newPos,Quaternion.identity) as GameObject;
				
				a = Instantiate (stonePrefab, hit.point, Quaternion.identity) as GameObject;
				
				// The ring stops emitting after 0.2 seconds and is removed one second later.
				StartCoroutine(particleOff(cc));
				Destroy(a, 2.0f);
				}
				
				time=0f;
				
			}
		}
 }
 
 void Update()
 {
		// Lets the next press spawn a new press particle once the current one has been destroyed.
		if (particleIns==null)
		{
				once=true;
				
		}
			
		if (tap==true)
		{
			time+=Time.deltaTime;
		}
 }
	
	IEnumerator particleOff(GameObject go)
	{
		yield return new WaitForSeconds(0.2f);
		go.particleEmitter.emit=false;
		Destroy(go,1.0f);
	}
}
