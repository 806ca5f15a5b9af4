/*
 * Moves a mounted unit forward at GameObjectCtrl.QbSpeed, freezing it below y -8, and destroys it
 * past z -18. Its collider is active from the start. An enemy hit scores 3, shows +3×level, plays
 * a pooled QB death animation and spawns a bbPrefab facing back along z. It then parks this object
 * at y -6 and destroys it after a delay. A wall or GUI-layer hit scores 4, shows +4×level, plays
 * the pooled death, spawns a bomb and destroys both objects immediately.
 */
using UnityEngine;

public class DestroyArmy_5 : MonoBehaviour {
	public GameObject comboRipEffect;
	public GameObject bomb;
	public GameObject flyText;
	private Vector3 newPos;
	public GameObject bbPrefab;
	private GameObjectCtrl goc;
	private InsPreOnLoad insPreOnLoad;
	int move;
	
	void Start () {
		transform.animation.Play("move");
		goc = GameObject.Find("GameManager(Clone)").GetComponent<GameObjectCtrl>();
		insPreOnLoad = GameObject.Find("GameManager(Clone)").GetComponent<InsPreOnLoad>();
	}
	
	void Awake(){
	}
	
	void Update () {
		if(transform.position.z < -18f){
			Destroy(gameObject);
		}
		if(transform.position.z < -10f){
			transform.rotation = Quaternion.Euler(340,180,0);
		}
		if(transform.position.y < -8f){
			move = 0;
		}
		else{
			move = 1;
		}
		transform.Translate(Vector3.forward * Time.deltaTime * goc.QbSpeed * move);
		if(!goc.canAdd){
			transform.animation.Play ("idle");
		}
	}
	
	void OnTriggerEnter(Collider other){
		if(other.gameObject.layer == BattleLayer.EnemyLayer){	//野怪检测
			Instantiate(comboRipEffect,transform.position,Quaternion.identity);
			goc.Score(3);//因为权重不一样，这边需要在判断计算一次
			Vector3 worldPos = goc.myCamera.WorldToScreenPoint(transform.position);
			// The unit's position goes through myCamera to screen space and back out through
			// uiCamera, pushed 100 along z, so the text appears over the unit in the UI view.
			newPos = goc.uiCamera.ScreenToWorldPoint(worldPos) + new Vector3(0,0,100);
			GameObject insFlyText = Instantiate(flyText,newPos,Quaternion.identity)as GameObject;
			// The shown amount matches what Score(3) adds, e.g. level 2 shows +6.
			insFlyText.GetComponent<SpriteText>().Text = "+"+3*goc.level;
			GameObject cloneObj;
			cloneObj = insPreOnLoad.GetObjQB();

			cloneObj.transform.position = transform.position;
			cloneObj.animation.Play("npc_6_die");
			SoundManager.Instance.PlayHorseDie(Vector3.zero);
			Instantiate(bbPrefab,transform.position,Quaternion.Euler(new Vector3(0,180,0)));//生成被摧毁兵
			if(gameObject!=null){ //防止Bug
				SoundManager.Instance.PlayDead(Vector3.zero);
				gameObject.transform.position = new Vector3(0,-6,0);
				// The integer Random.Range excludes 5, so the unit lingers 1 to 4 seconds.
				float t=Random.Range(1,5);
				Destroy(gameObject,t);	
			}
		}
		if(other.gameObject.layer == BattleLayer.WallLayer || other.gameObject.layer == BattleLayer.GuiLayer){	//墙体和按钮检测
			goc.Score(4);
			Vector3 worldPos = goc.myCamera.WorldToScreenPoint(transform.position);
			newPos = goc.uiCamera.ScreenToWorldPoint(worldPos) + new Vector3(0,0,100);
			GameObject insFlyText = Instantiate(flyText,newPos,Quaternion.identity)as GameObject;
			// Matches Score(4), e.g. level 3 shows +12.
			insFlyText.GetComponent<SpriteText>().Text = "+"+4*goc.level;
			GameObject cloneObj;
			cloneObj = insPreOnLoad.GetObjQB();
			cloneObj.transform.position = transform.position;
			cloneObj.animation.Play("npc_6_die");
			SoundManager.Instance.PlayHorseDie(Vector3.zero);
			Instantiate(bomb,other.gameObject.transform.position,Quaternion.identity);
			Destroy(other.gameObject);
			if(gameObject!=null){
				Destroy(gameObject);
			}
		}
	}
}
