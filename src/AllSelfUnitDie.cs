/*
 * The opposite check to the NPC version: fails while any unit outside the NPC camp is alive and
 * succeeds once all of them are dead, then latches through inited.
 */
using UnityEngine;

[System.Serializable]
public class AllSelfUnitDie : MonoBehaviour,LevelAction {

	public bool inited;
	private PVEBattleManager battleManager;

	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}

	
	public void Init(SelveLix.Data.UJObject param) {
		
	}
	
	public ActionState TickAction(LevelActionGroup sender) {
		if(inited) {
			return ActionState.Success;
		}
		// With no battle units at all, the loop finds nothing alive and the action succeeds on its
		// first tick.
		foreach(PVEUnitCtrl unit in  battleManager.battleUnits) {
			if(unit.camp!=PVEArmy.CAMP_NPC && !unit.Dead) {
				return ActionState.Failure;
			}
		}
		inited = true;
		
		return ActionState.Success;
	}
}
