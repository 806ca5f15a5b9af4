/*
 * A level action that, when ticked, asks BehaviorCtrl for the group with id groupId and sets that
 * group's active flag to the configured value, so one group can switch another group on or off.
 */
using UnityEngine;

[System.Serializable]
public class ActiveGroup : MonoBehaviour ,LevelAction {

	
	public int groupId;
	public bool active;
	private BehaviorCtrl behaviorCtrl;
	
	private void Awake() {
		behaviorCtrl = FindObjectOfType(typeof(BehaviorCtrl)) as BehaviorCtrl;
	}

	
	public void Init(SelveLix.Data.UJObject param) {
		groupId = System.Convert.ToInt32(param.GetUtfString("p1"));
		// Only a "p2" of 1 activates the target group; any other number deactivates it.
		active = System.Convert.ToInt32(param.GetUtfString("p2"))==1 ? true:false;
	}

	public ActionState TickAction(LevelActionGroup sender) {
		LevelActionGroup actionGroup = behaviorCtrl.GetLevelActionGroupById(groupId);
		if(actionGroup==null) {
			Debug.LogWarning("active group not found by id "+groupId);
			return ActionState.Failure;
		}
		actionGroup.active = active;
		return ActionState.Success;
	}
	
}
