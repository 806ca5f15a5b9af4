/*
 * After an army-layer trigger, slides the object along x at goc.BbDizzySpeed × speed per second.
 */
using UnityEngine;

public class StoneChangeDir : MonoBehaviour {
	float xPos;
	float speed=2f;
	bool changeDir;
	GameObjectCtrl goc;
	bool change;
	// Use this for initialization
	void Start ()
	{
		goc=GameObject.Find("GameManager(Clone)").GetComponent<GameObjectCtrl>();
	}
	void Update()
	{

		if(change){
			transform.position=transform.position+new Vector3(goc.BbDizzySpeed*speed*Time.deltaTime,0,0);
		}
	}
	void OnTriggerEnter(Collider other)
	{
		// Every trigger toggles changeDir, but the speed flips only on army hits that leave it
		// true.
		changeDir=!changeDir;
		if(other.gameObject.layer==BattleLayer.ArmyLayer){
			change=true;
			if(changeDir)
			{
				speed=-speed;
			}
		}
	}
}
