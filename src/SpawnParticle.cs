/*
 * On its first tick, lays out a w by h grid of particle prefabs spaced particleSize apart under a
 * static parent. The parent is placed at the point and rotation from "p2", and a
 * DestoryAfterSeconds component on it is given the duration from "p1".
 */
using UnityEngine;

[System.Serializable]
public class SpawnParticle : MonoBehaviour ,LevelAction {

	public GameObject psPrefab;

	private PVEBattleManager battleManager;
	public bool inited;
	
	public float duration;
	public Vector3 point;
	public Vector3 rotate;
	
	public int w = 1;
	public int h = 1;
	private float particleSize = 4.3f;
	
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}
	
	public void Init(SelveLix.Data.UJObject param) {
		// The duration is parsed as an integer, so "p1" must be a whole number; a value such as
		// "2.5" makes Convert.ToInt32 throw.
		duration = System.Convert.ToInt32(param.GetUtfString("p1"));
		string pointRotate = param.GetUtfString("p2");
		string ws=param.GetUtfString("p3");
		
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
			GameObject groupGo = new GameObject("particleObj");
			groupGo.isStatic = true;
			for(int i=0;i<h;i++) {
				for(int j=0;j<w;j++) {
					GameObject go = (GameObject)Instantiate(psPrefab);
					go.transform.parent = groupGo.transform;
					// With particleSize 4.3 and w 3, the cells sit at local x 0, 4.3 and 8.6
					// before the parent's rotation applies.
					go.transform.localPosition = new Vector3(j*particleSize,0,i*particleSize);
				}
			}
			groupGo.transform.position = point;
			groupGo.transform.eulerAngles = rotate;

			Debug.Log("spawn particle");
			DestoryAfterSeconds destoryer= groupGo.AddComponent<DestoryAfterSeconds>();
			destoryer.duration = duration;
		}
		
		return ActionState.Success;
	}
}
