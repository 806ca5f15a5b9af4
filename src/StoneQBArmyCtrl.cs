/*
 * Moves an object forward at a speed that changes every few seconds. Every timeRate seconds the
 * last target becomes form and a new target from 3 to 7 is drawn. SmoothDamp updates only its ref
 * velocity current, and that velocity is added to the base speed. The dizzy factor scales the
 * result, so setting it to 0 stops movement.
 */
using UnityEngine;

public class StoneQBArmyCtrl : MonoBehaviour {
	
	public float form;
    public float  target ;
     public float current ;
    public float  timeRate;
	public float nextFire;
	public float speed;
	private float dizzy;
	
	public float Dizzy
	{
		set{dizzy=value;}
	}
	
	public Transform ringPivot;
	// Use this for initialization
	void Awake()
	{
		ringPivot=transform.FindChild("ring");
		// The ring child starts hidden.
		ringPivot.renderer.enabled=false;
	}
	
	void Start () {
		this.dizzy=1.0f;
		
		this.form=5f;
        this.timeRate = 2.0f;
		speed=3.0f;
	}
	
	// Update is called once per frame
	void Update () 
    {
		dampSpeed();

        // The smoothed value is not stored. Only current changes, with its rate capped at 0.5.
        Mathf.SmoothDamp (form,target,ref current,timeRate,0.5f);
		transform.Translate(Vector3.forward*Time.deltaTime*Mathf.Abs(speed+current)*dizzy);
	}
	
	void dampSpeed()
	{
		if (Time.time > nextFire) 
        { 
           nextFire = Time.time + timeRate;
			form=target;
			Target();
        }
	}
	
	void Target()
	{
		//targer value selected
		target = Random.Range(3,8);
	}

}
