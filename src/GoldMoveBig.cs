/*
 * Large gold piece that falls, spins, and is picked up by the army layer. It drops at a random
 * speed until it nears the ground, then rests spinning slowly. On contact with the army layer it
 * places a UI effect on screen at its position, spawns a response effect, removes itself and adds
 * 3 to GoldScore.
 */
using UnityEngine;

public class GoldMoveBig : MonoBehaviour {
	
	float speed;
	int rotateSpeed;
	public GameObject ui;
	public GameObject respond;
	private MyCamera myCamera;
	Vector3 uiPosition;
	
	// Use this for initialization
	void Start () {
		
		// The integer Random.Range gives 5, 6 or 7 units per second.
		speed=Random.Range(5,8);
		rotateSpeed=1000;
	
	}
	
	void Awake(){
		myCamera=FindObjectOfType(typeof(MyCamera)) as MyCamera;
	}
	
	// Update is called once per frame
	void Update () {


		transform.Translate(0,-Time.deltaTime*speed,0);
		transform.Rotate( Vector3.up *rotateSpeed* Time.deltaTime );
	
	
		// The distance to the point straight below at y = 0 equals the absolute height. The piece
		// stops within 0.8 of the ground.
		if(Vector3.Distance(transform.position,new Vector3(transform.position.x,0,transform.position.z))<0.8f)
		{
	
			speed=0;
			rotateSpeed=200;
		}
	}
	
	void OnTriggerEnter(Collider other)
	 
	{
			if(other.gameObject.layer==BattleLayer.ArmyLayer)
			{
				// Projects the world position to the screen with the main camera, then back into
				// UI-camera space, so the UI prefab appears over the pickup.
				uiPosition = myCamera.camera.WorldToScreenPoint(transform.position);
                 Vector3 newPos=myCamera.uiCamera.ScreenToWorldPoint(uiPosition);
				
				GameObject door;
				door=Instantiate(respond,transform.position,Quaternion.identity) as GameObject;
				
				GameObject aa;
				aa=Instantiate(ui,newPos,Quaternion.identity) as GameObject;
				// Unity removes the object at the end of the frame, so the lines below still run.
				Destroy(gameObject);
				print("get it");
				GoldScore gs=GameObject.Find("GameCtrl(Clone)").GetComponent<GoldScore>();
			    gs.AddScore(3);

				Destroy(aa,5.0f);

			}
		
		}	
	}
