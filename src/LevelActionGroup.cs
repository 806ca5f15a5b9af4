/*
 * Holds an ordered list of actions and runs them in order on each Tick, stopping at the first one
 * that returns Failure or Running. Once every action succeeds in a single pass, the group
 * deactivates itself. Init reads the id, the active flag and the action entries, creating each
 * action through BehaviorCtrl.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class LevelActionGroup {


	public int id;
	public bool active;
	public List<LevelAction> actionList=new List<LevelAction>();

	public void Tick() {
		if(!active) return;
		bool allSuccess = true;
		foreach(LevelAction action in actionList) {
			ActionState acstate = action.TickAction(this);
			if(acstate==ActionState.Failure || acstate==ActionState.Running) {
				allSuccess = false;
				break;
			}
		}
		
		// Actions that succeeded earlier are ticked again on every pass, and an empty list
		// deactivates the group on its first tick.
		if(allSuccess) {
			active = false;
		}
	}

	public void Init(SelveLix.Data.UJObject param, BehaviorCtrl ctrl) {
		id = param.GetInt("id");
		active = (param.GetInt("active")==1)? true:false;
		SelveLix.Data.UJArray aryActList = param.GetUJArray("acts");
		for(int i=0;i<aryActList.Size();i++) {
			SelveLix.Data.UJObject actParam = aryActList.GetUJObject(i);
			int type = actParam.GetInt("type");
			LevelAction action = ctrl.CreateLevelAction(type);
			if(action==null) {
				Debug.LogWarning("find NULL action by type "+type+" from group "+id);
			}else {
				action.Init(actParam);
				actionList.Add(action);
			}
		}

	}

}
