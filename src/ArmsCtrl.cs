/*
 * Lets the player drag a clone of the arms prefab off a sliding 3D button and throw it. The button
 * slides along its right axis until a short ray ahead hits something. A press tints the button,
 * disables its collider and spawns a clone that follows the pointer. On release above y 2798 the
 * clone is dropped onto the ground layer, a marker appears under it and the button shrinks away;
 * Update then flies the clone forward along z. A lower release destroys the clone and resets the
 * button. Past z 32 the button, marker and clone are destroyed together.
 */
using UnityEngine;

public class ArmsCtrl : MonoBehaviour {
	
	private UIButton3D btn3D;	//3D按键
	
	private GameObjectCtrl goc;
	private InstanceGameObject insGO;
	private GameObject cloneArms;
	private bool upAndDown;
	private bool insOnce = true;
	/// <summary>
	/// Set by HideIco after a successful drop; from then on Update moves the clone and AlphaPos
	/// keeps the marker under it.
	/// </summary>
	private bool ifCloneNull = false;
	private GameObject insLine;
	public GameObject line;
	public GameObject arms;
	public GameObject rayPos;
	private float speed = 120f;
	public Texture[] texture;
	public GameObject alpha;
	private GameObject insAlpha;
	/// <summary>
	/// Fall blend factor that grows 8 per second once the clone passes z -15; after 0.125 s it
	/// reaches 1 and Lerp pins y at 0.35.
	/// </summary>
	private float posY;
	void Start () {
		btn3D = gameObject.AddComponent<UIButton3D>();	//添加按键
		btn3D.AddInputDelegate( OnInput );
	}
	
	void Awake(){
		goc = GameObject.Find("GameManager(Clone)").GetComponent<GameObjectCtrl>();
		insGO = GameObject.Find("GameManager(Clone)").GetComponent<InstanceGameObject>();
	}

	void Update () {
		AlphaPos();
		RayPosEvent();
		DestroyObj();
		
		if(ifCloneNull){
			float speed = 0;
			// The step is recomputed from zero each frame, so the clone travels 8 × ArmsSpeed
			// units per second, e.g. about 0.13 per frame at 60 fps with ArmsSpeed 1.
			speed += Time.deltaTime * 8 * goc.ArmsSpeed;
		
			if(cloneArms != null){
				cloneArms.transform.position +=new Vector3(0,0,speed);
				
				//抛出去的箭头转动
				cloneArms.transform.Rotate(Vector3.forward * Time.deltaTime * 500 * goc.ArmsSpeed);
				cloneArms.transform.eulerAngles = new Vector3(0,90,cloneArms.transform.eulerAngles.z);
				if(cloneArms.transform.position.z > -15f){	//箭头往下落
					posY += 8f * Time.deltaTime;
					cloneArms.transform.position = new Vector3(cloneArms.transform.position.x,Mathf.Lerp(cloneArms.transform.position.y,0.35f,posY),cloneArms.transform.position.z);
				}
			}
			// ArmsSpeed is 0 once GameObjectCtrl's timer expires; from then on the clone and its
			// direct children are deactivated every frame.
			if(goc.ArmsSpeed.Equals(0) && cloneArms!= null){
				cloneArms.active = false;
				for(int i = 0; i < cloneArms.transform.childCount; i++){
					cloneArms.transform.GetChild(i).gameObject.active = false;
				}
			}
		}
	}
	
	private void DestroyObj(){
		if(cloneArms!=null && insAlpha!=null){
			if(cloneArms.transform.position.z > 32f){
				Destroy(gameObject);
				Destroy(insAlpha);	//塔台边上alpha材质修改
				Destroy(cloneArms);		//销毁克隆的箭头
			}
		}
	}
	
	private void AlphaPos(){
		///点击后底部Alpha提示
		if(insAlpha!=null && ifCloneNull){	//Alpha不为null并且克隆体不为null
			if(cloneArms == null){	//防止Alpha的BUG
				Destroy(insAlpha);
				Destroy(gameObject);
			}
			else{
				Vector3 alphaPos;
				alphaPos = cloneArms.transform.position;
				alphaPos.y = .02f;
				insAlpha.transform.position = alphaPos;
				insAlpha.transform.rotation = Quaternion.identity;
			}
		}
	}
	
	private void RayPosEvent(){
		speed = 125;	//箭头滑动速度
		// Speed resets to 125 each frame, so the button halts only while the 10-unit ray from
		// rayPos along its right axis hits a collider, and it resumes when the ray clears.
		if(Physics.Raycast(rayPos.transform.position,rayPos.transform.right,10)){	//射线碰撞到就停止
			speed = 0;	//飞行箭头停止
		}
		gameObject.transform.Translate(Vector3.right * speed * Time.deltaTime);
	}
	
	private void UpAndDown(POINTER_INFO ptr){	//上下移动
		if(upAndDown){
			//按钮上下移动
			Vector3 pos = goc.objCamera.ScreenToWorldPoint(ptr.devicePos);

			if((float)pos.y > 2798.8) {
				 pos.y = 2798.8f; //底加坐标
			}
			// Capping y at 2798.8 keeps a clone dragged high enough just above the 2798 threshold
			// that OnRelease checks.
			cloneArms.transform.position = pos + new Vector3(0,0,20);
			
			//很长的线
			if(insOnce){
				// One guide line per drag, placed at y 0.02 and z -8; after that only its x
				// follows the pointer.
				insLine = Instantiate(line,new Vector3(90f,.02f,-8f),Quaternion.Euler(new Vector3(0f,90,0)))as GameObject;
				insOnce=false;
			}
	
			Vector3 pos1 = goc.objCamera.ScreenToWorldPoint(ptr.devicePos); //屏幕坐标转换为世界坐标
			float a =	pos1.x;	//获取按下位置的X坐标
			if(insLine!=null){
				insLine.transform.position = new Vector3(a,.02f,-8f);
			}
		}
	}
	
	
	private void SelectArms(POINTER_INFO ptr){	//选中飞行箭头时进行按钮彩色化和克隆箭头
		gameObject.renderer.material.mainTexture = texture[0];	//修改材质为彩色
		gameObject.collider.enabled = false;		//选中箭头后，TA的Cllder禁用。
		upAndDown = true;	//可以上下滑动
		
		//按钮克隆
		Vector3 cloneArmsPos = gameObject.transform.position;
		cloneArms = Instantiate(arms,cloneArmsPos,Quaternion.Euler(0,90,0))as GameObject;
		cloneArms.transform.FindChild("ps").particleEmitter.enabled = false;	//关闭飘动火焰
	}
	
	private void OnRelease(POINTER_INFO ptr){	//放开时候的操作
		insOnce =true;
		
		if(insLine!=null){
			Destroy(insLine);	//长线销毁
		}

		if(cloneArms != null){	//克隆体不等于Nul
			if (cloneArms.transform.position.y > 2798f){	//克隆体的位置大于2798
				SoundManager.Instance.PlayRollStone(Vector3.zero);
				Vector3 m_worldPos = goc.objCamera.WorldToScreenPoint(cloneArms.transform.position);	//world坐标转换为屏幕坐标
				Ray myRay = goc.myCamera.ScreenPointToRay(m_worldPos);	//方法返回遍历到物体的3D射线
				
				int mask = 1 << BattleLayer.GroundLayer;	//layer的id转换成layer的LayerMask

				RaycastHit hitInfo;
				// The ray has no distance limit, and the mask restricts hits to the ground layer.
				if(Physics.Raycast(myRay,out hitInfo,Mathf.Infinity,mask)){	//射线碰撞后
					// If the ground ray misses, the clone keeps its drag position and HideIco is
					// not called, so the button stays visible.
					Vector3 p = hitInfo.point + new Vector3(0,.3f,0);
					cloneArms.transform.position = p;	//克隆体的位置为射线碰撞后的点
					cloneArms.transform.FindChild("ps").particleEmitter.enabled = true;	//克隆体的Partical Emitter为true
					
					insAlpha = Instantiate(alpha) as GameObject;	//底部出现Alpha
					
					HideIco();	//隐藏按钮
					
				}
			}
			else{		//克隆体的位置小于等于2798
				Destroy(cloneArms);	//销魂克隆体
				gameObject.renderer.material.mainTexture = texture[1];	//并材质变回灰色
				gameObject.GetComponent<UIButton3D>().enabled = true;	//Button3D脚本组件可用			
			}
		}
		gameObject.collider.enabled = true; //TA的collider恢复可用
		upAndDown = false;	//不能再上下滑动
	}
	
	private void HideIco(){
		transform.localScale = Vector3.zero;	//箭头缩为0
		ifCloneNull = true;	//从此，箭头不可可用，只剩下克隆体具有滑动功能
		insGO.ObjCount();	//从InstanceGameObject返回计算出对应要生成的物体
	}

	
	/// <summary>
	/// UpAndDown runs before the switch, so on PRESS upAndDown is still false; the clone follows
	/// the pointer from the next event on.
	/// </summary>
	void OnInput( ref POINTER_INFO ptr ){ //按钮控制
		UpAndDown(ptr);	//克隆箭头上下移动
		switch(ptr.evt){
			case POINTER_INFO.INPUT_EVENT.PRESS://按下
					SelectArms(ptr);	//选中飞行箭头
			break;
			case POINTER_INFO.INPUT_EVENT.DRAG:	//拖动
			
			break;
			case POINTER_INFO.INPUT_EVENT.RELEASE:	//松开后
			case POINTER_INFO.INPUT_EVENT.TAP: //完成滑动动作
			case POINTER_INFO.INPUT_EVENT.MOVE_OFF:	//移出
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:	//在外面松开
				OnRelease(ptr);
			break;
		}
	}
}
