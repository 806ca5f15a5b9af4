/*
 * Small gold piece that falls, spins, and is picked up by the army layer. It drops at a random
 * speed until it nears the ground, then rests spinning slowly. On contact with the army layer it
 * places a UI effect over its screen position, spawns a response effect, removes itself and adds 1
 * to GoldScore.
 */
using UnityEngine;

public class GoldMoveSmall : MonoBehaviour {
	
	float speed;
	int rotateSpeed;
	public GameObject ui;
	public GameObject respond;
	private MyCamera myCamera;
	
	Vector3 uiPosition;
			
	// Use this for initialization
	void Start () {
		
		// The integer Random.Range gives 3 or 4 units per second, slower than the large piece.
		speed=Random.Range(3,5);
		rotateSpeed=1000;
	
	}
	
	void Awake(){
		myCamera=FindObjectOfType(typeof(MyCamera)) as MyCamera;
	}
	// Update is called once per frame
	void Update () {


		transform.Translate(0,-Time.deltaTime*speed,0);
		transform.Rotate( Vector3.up *rotateSpeed* Time.deltaTime );
	
	
		// Stops within 0.3 of y = 0, a tighter gap than the large piece uses.
		if(Vector3.Distance(transform.position,new Vector3(transform.position.x,0,transform.position.z))<0.3f)
		{
	
			speed=0;
			rotateSpeed=200;
		}
	}
	

	
	void OnTriggerEnter(Collider other)
	 
	{
			if(other.gameObject.layer==BattleLayer.ArmyLayer)
			{
				// World to screen with the main camera, then screen to UI-camera world, so the
				// popup sits over the pickup.
				uiPosition = myCamera.camera.WorldToScreenPoint(transform.position);
                 Vector3 newPos=myCamera.uiCamera.ScreenToWorldPoint(uiPosition);
				GameObject door;
				door=Instantiate(respond,transform.position,Quaternion.identity) as GameObject;
				
				GameObject aa;
				aa=Instantiate(ui,newPos,Quaternion.identity) as GameObject;
				Destroy(gameObject);
				print("get it");
				
				GoldScore gs=GameObject.Find("GameCtrl(Clone)").GetComponent<GoldScore>();
			    gs.AddScore(1);
				Destroy(aa,5.0f);
			}
		
		}
}
