/*
 * A soldier that moves at armySpeed × GameObjectCtrl.BbDizzySpeed. armySpeed is 1 for the first 3
 * seconds, then the dizzy_1 child is destroyed and it becomes 3. Its collider is off for the first
 * 0.6 seconds, and it is destroyed past z -17. Enemy or wall hits score 1, show +level text and
 * play a pooled BB death animation before a delayed destroy. GUI-layer hits do the same, also
 * spawn a bomb, and destroy both objects at once.
 */
using UnityEngine;
using System.Collections;

public class DestroyArmy_4_1 : MonoBehaviour {
	public GameObject flyText;
	public GameObject comboRipEffect;
	public GameObject bomb;
	private GameObject dizzy;
	private float armySpeed;
	private GameObjectCtrl goc;
	private InsPreOnLoad insPreOnLoad;
	void Start () {
		armySpeed = 1;	//晕之前
		transform.animation.Play("move");
		collider.enabled = false;
		// Requires a direct child named dizzy_1; Dizzy destroys it after 3 seconds.
		dizzy = transform.FindChild("dizzy_1").gameObject;
		goc = GameObject.Find("GameManager(Clone)").GetComponent<GameObjectCtrl>();
		insPreOnLoad = GameObject.Find("GameManager(Clone)").GetComponent<InsPreOnLoad>();
		StartCoroutine(colliderCtrl());
		StartCoroutine(Dizzy());
	}
	
	void Awake(){
	}

	void Update () {
		if(transform.position.z < -17f){
			Destroy(gameObject);
		}
		if(transform.position.z < -10f){
			transform.rotation = Quaternion.Euler(340,180,0);
		}
		// E.g. with BbDizzySpeed 1 the soldier covers 1 unit per second while dizzy and 3
		// afterwards; a BbDizzySpeed of 0 at timeout stops it either way.
		transform.Translate(Vector3.forward * Time.deltaTime * armySpeed * goc.BbDizzySpeed);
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
				// The integer Random.Range excludes 4, giving a delay of 1, 2 or 3 seconds.
				float t=Random.Range(1,4);
				Destroy(gameObject,t);
			}
		}
		if(other.gameObject.layer == BattleLayer.GuiLayer){
			goc.Score(1);
			Instantiate(bomb,other.gameObject.transform.position,Quaternion.identity);
			GameObject insFlyText = Instantiate(flyText,goc.uiCamera.ScreenToWorldPoint(goc.myCamera.WorldToScreenPoint(transform.position)) +new Vector3(0,0,100),Quaternion.identity) as GameObject;
			insFlyText.GetComponent<SpriteText>().Text = "+"+goc.level;
			//生成炸弹后的死亡动画
			GameObject cloneObj;
			cloneObj = insPreOnLoad.GetObjBB();
			cloneObj.transform.position = transform.position;
			cloneObj.animation.Play("npc_1_die");
			Destroy(other.gameObject);
			Destroy(gameObject);
		}
	}
	IEnumerator colliderCtrl(){
		yield return new WaitForSeconds(.6f);
		collider.enabled = true;
	}
	IEnumerator Dizzy(){
		yield return new WaitForSeconds(3);
		Destroy(dizzy);
		armySpeed = 3;	//晕之后
	}
}
