/*
 * Drives the level script. Init builds one LevelActionGroup per entry of the level data, and each
 * group creates its actions through CreateLevelAction from prefabs keyed by type. While the battle
 * manager reports Running, Update ticks every active group at most frequency times per second.
 * Pause or Finished stops the ticking. Actions call back into this class, for example to find a
 * group by id.
 */
using UnityEngine;
using System.Collections.Generic;

public interface LevelAction {

	void Init(SelveLix.Data.UJObject param);
	ActionState TickAction(LevelActionGroup sender);
}

public class BehaviorCtrl : MonoBehaviour {

	public float frequency = 5;

	public GameObject[] actPrefabs;

	public List<LevelActionGroup> groupList;
	
	private Dictionary<int,GameObject> actPrefabMap;
	private float lastTickTime;
	private bool running;
	private PVEBattleManager battleManager;

	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
		actPrefabMap = Util.ConvertMap(actPrefabs);
	}

	private void OnEnable() {
		// The handler is attached only while this component is enabled; OnDisable removes the same
		// handler.
		battleManager.OnBattleChanged+= OnBattleChanged;
	}

	private void OnDisable() {
		battleManager.OnBattleChanged-= OnBattleChanged;
	}

	private void Update() {
		if(!running) return;
		// With frequency 5 the interval is 0.2 s, so a tick runs on the first frame more than 0.2
		// s of game time after the previous tick.
		if(Time.time>lastTickTime+1/frequency) {
			lastTickTime = Time.time;
			TickGroup();
		}
	}

	private void OnBattleChanged() {
		if(battleManager.state==PVEBattleManager.State.Running) {
			running = true;
		}
		// Any other state leaves running as it was.
		if(battleManager.state==PVEBattleManager.State.Pause || battleManager.state==PVEBattleManager.State.Finished) {
			running = false;
		}
	}

	public void TickGroup() {
		foreach(LevelActionGroup group in groupList) {
			if(group.active) {
				group.Tick();
			}
		}
	}
	
	public void Init(SelveLix.Data.UJArray ary) {
		if(ary==null) return;
		// Each call replaces the previous list, while a null array leaves the old list in place.
		groupList = new List<LevelActionGroup>();
		for(int i=0;i<ary.Size();i++) {
			SelveLix.Data.UJObject param = ary.GetUJObject(i);
			LevelActionGroup group = new LevelActionGroup();
			group.Init(param,this);
			groupList.Add(group);
		}
	}

	public LevelActionGroup GetLevelActionGroupById(int id) {
		foreach(LevelActionGroup group in groupList) {
			if(group.id==id) {
				return group;
			}
		}
		return null;
	}

	public LevelAction CreateLevelAction(int type) {
		// An unknown type returns null, and LevelActionGroup.Init logs and skips that action.
		if(!actPrefabMap.ContainsKey(type)) {
			return null;
		}
		GameObject go = Instantiate(actPrefabMap[type]) as GameObject;
		go.transform.parent = transform;
		return go.GetComponent(typeof(LevelAction)) as LevelAction;
	}

}
