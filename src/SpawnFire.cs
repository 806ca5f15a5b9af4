/*
 * On its first tick, builds a burning area: a w by h grid of fire prefabs spaced fireSize apart
 * under one static parent, placed and rotated from "p2". A trigger box collider on the ground
 * layer covers the grid, and a BattleFireCtrl is set up with the duration and damage.
 */
using UnityEngine;

[System.Serializable]
public class SpawnFire : MonoBehaviour ,LevelAction {

	public GameObject firePrefab;
	private float fireSize=4;

	private PVEBattleManager battleManager;
	public bool inited;
	
	public float duration;
	public int damage;
	public Vector3 point;
	public Vector3 rotate;

	public int w = 1;
	public int h = 1;
	
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}
	
	public void Init(SelveLix.Data.UJObject param) {
		duration = System.Convert.ToInt32(param.GetUtfString("p1"));
		string pointRotate = param.GetUtfString("p2");
		string ws=param.GetUtfString("p3");
		damage = System.Convert.ToInt32(param.GetUtfString("p4"));

		// "p2" holds a point and a rotation separated by ';', and "p3" holds a width and a height
		// separated by ','.
		string[] arr_pr = pointRotate.Split(new char[]{';'});
		point = Util.ParsePoint(arr_pr[0]);
		rotate = Util.ParsePoint(arr_pr[1]);
		string[] arr_ws = ws.Split(new char[]{','});
		w = System.Convert.ToInt32(arr_ws[0]);
		h = System.Convert.ToInt32(arr_ws[1]);
	}

	public ActionState TickAction(LevelActionGroup sender) {
		if(!inited) {
			inited = true;
			GameObject groupGo = new GameObject("fireObj");
			groupGo.isStatic = true;
			for(int i=0;i<h;i++) {
				for(int j=0;j<w;j++) {
					GameObject go = (GameObject)Instantiate(firePrefab);
					go.transform.parent = groupGo.transform;
					go.transform.localPosition = new Vector3(j*fireSize,0,i*fireSize);
				}
			}
			groupGo.transform.position = point;
			groupGo.transform.eulerAngles = rotate;

			BoxCollider collider = groupGo.AddComponent<BoxCollider>();
			collider.isTrigger = true;
			collider.gameObject.layer = BattleLayer.GroundLayer;
			collider.size = new Vector3(w*fireSize,1,h*fireSize);
			// Cells sit at 0, fireSize, 2·fireSize and so on, so the centre is shifted by half the
			// grid minus half a cell: w 3 gives (1.5-0.5)·4 = 4, which is the middle cell.
			collider.center = new Vector3((float)(w/2f-0.5)*fireSize,0,(float)(h/2.0f -0.5f)*fireSize);

			BattleFireCtrl  fireAmrea= groupGo.AddComponent<BattleFireCtrl>();
			fireAmrea.Init(duration,damage);
		}
		
		return ActionState.Success;
	}
}
