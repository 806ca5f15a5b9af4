/*
 * Resolves the goal given by id "p1" in Init and logs a warning when it is missing. On the first
 * tick it finds the goal panel in the scene and passes it the goal through ChangeState; later
 * ticks just succeed.
 */
using UnityEngine;

[System.Serializable]
public class  GoalChanged :MonoBehaviour ,LevelAction {
	public bool inited;
	public PVEGoal goal;
	
	private PVEBattleManager battleManager;
	
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}

	
	public void Init(SelveLix.Data.UJObject param) {                       
		int goalId = System.Convert.ToInt32(param.GetUtfString("p1"));
		goal = battleManager.battle.GetGoalById(goalId);
		if(goal==null) {
			Debug.LogWarning("null goal by id "+goalId);
		}
	}

	public ActionState TickAction(LevelActionGroup sender) {
		if(!inited) {
			inited = true;
			PVEGoalPanelCtrl goalPanelCtrl = FindObjectOfType(typeof(PVEGoalPanelCtrl)) as PVEGoalPanelCtrl;
			goalPanelCtrl.ChangeState(goal);
		}
		return ActionState.Success;
	}
}
