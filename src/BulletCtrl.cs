using UnityEngine;

/// <summary>
/// bullet controller, explodes and disappears on reaching the target position.
/// </summary>
public class BulletCtrl : MonoBehaviour {
	public GameObject explodePrefab;
	
	private Vector3 vel;
	public float moveSpeed = 10f;
	
	private Vector3 targetPos = new Vector3(0,0.5f,0);
	
	private bool running = true;
	
	public void Init(Vector3 target){
		targetPos = target;
		
		gameObject.SetActiveRecursively(true);
		
		running = true;
	}
	
	void Awake(){
		
	}
	
	void Update(){
		if(!running)
			return;
		
		Quaternion quat = transform.rotation * Quaternion.Euler(Vector3.up*30);
		Debug.Log ("aaa " + Quaternion.Dot(transform.rotation,Quaternion.identity));
		
		
		
		// Arrival means a distance of exactly zero; the bullet moves toward the target at moveSpeed
		// and lands on it exactly.
		transform.position = Vector3.MoveTowards(transform.position,targetPos,moveSpeed*Time.deltaTime);
		float dist = Vector3.Distance(transform.position,targetPos);
		if(dist<=0)
			OnTarget ();
	}	
	
	
	private void OnTarget(){
		running = false;
		
		
		GameObject go = Instantiate(explodePrefab,transform.position,explodePrefab.transform.rotation) as GameObject;
		// DontRequireReceiver lets an explosion prefab without an Explode handler spawn without
		// error.
		go.SendMessage("Explode",SendMessageOptions.DontRequireReceiver);
		
		Destroy (gameObject);
	}
}
