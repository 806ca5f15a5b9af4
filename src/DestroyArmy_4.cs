/*
 * Moves a soldier forward at GameObjectCtrl.BbSpeed, with its collider off for the first 0.6
 * seconds, and destroys it past z -17. An enemy or wall hit scores 1, shows floating +level text
 * and takes a body from the BB pool to play the death animation. It then parks this object at y -6
 * and destroys it after a delay. A GUI-layer hit scores 1, spawns a bomb and destroys the other
 * object.
 */
using UnityEngine;
using System.Collections;

public class DestroyArmy_4 : MonoBehaviour {
	int move = 1;
	public GameObject flyText;
	public GameObject comboRipEffect;
	public GameObject bomb;
	private GameObjectCtrl goc;
	private InsPreOnLoad insPreOnLoad;
	void Start () {
		transform.animation.Play("move");
		collider.enabled = false;
		goc = GameObject.Find("GameManager(Clone)").GetComponent<GameObjectCtrl>();
		insPreOnLoad = GameObject.Find("GameManager(Clone)").GetComponent<InsPreOnLoad>();
		StartCoroutine(colliderCtrl());
	}

	void Update () {
		if(transform.position.z < -17f){
			Destroy(gameObject);
		}
		if(transform.position.y < -8f){
			// Below y -8 translation stops; the parked height of -6 is above that, so a parked
			// soldier keeps moving until destroyed.
			move = 0;
		}
		else{
			move = 1;
		}
		if(transform.position.z < -10f){
			transform.rotation = Quaternion.Euler(340,180,0);
		}
		transform.Translate(Vector3.forward * Time.deltaTime * goc.BbSpeed * move);
		if(!goc.canAdd){
			transform.animation.Play ("idle");
		}
	}
	void OnTriggerEnter(Collider other){
		if(other.gameObject.layer == BattleLayer.EnemyLayer || other.gameObject.layer == BattleLayer.WallLayer){
			goc.Score(1);
			GameObject insFlyText = Instantiate(flyText,goc.uiCamera.ScreenToWorldPoint(goc.myCamera.WorldToScreenPoint(transform.position)) +new Vector3(0,0,100),Quaternion.identity) as GameObject;
			insFlyText.GetComponent<SpriteText>().Text = "+"+goc.level;
			Instantiate(comboRipEffect,transform.position,Quaternion.identity);
			GameObject cloneObj;
			cloneObj = insPreOnLoad.GetObjBB();
			cloneObj.transform.position = transform.position;
			cloneObj.animation.Play("npc_1_die");
			SoundManager.Instance.PlayDead(Vector3.zero);
			if(gameObject!=null){
				gameObject.transform.position = new Vector3(0,-6,0);
				// The integer overload of Random.Range excludes 3, so the delay is 1 or 2 seconds.
				float t=Random.Range(1,3);
				Destroy(gameObject,t);
			}
		}
		if(other.gameObject.layer == BattleLayer.GuiLayer){
			goc.Score(1);
			Instantiate(bomb,other.gameObject.transform.position,Quaternion.identity);
			Destroy(other.gameObject);
		}
	}
	IEnumerator colliderCtrl(){
		yield return new WaitForSeconds(.6f);
		collider.enabled = true;
	}
}
