/*
 * A condition action that fails while any unit of the NPC camp in the battle is still alive and
 * succeeds once none are. After the first success it latches through inited, so later ticks skip
 * the scan.
 */
using UnityEngine;

[System.Serializable]
public class AllNPCUnitDie : MonoBehaviour,LevelAction {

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
		foreach(PVEUnitCtrl unit in  battleManager.battleUnits) {
			if(unit.camp==PVEArmy.CAMP_NPC && !unit.Dead) {
				return ActionState.Failure;
			}
		}
		inited = true;

		return ActionState.Success;
	}
}
