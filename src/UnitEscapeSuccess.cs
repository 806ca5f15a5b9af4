/*
 * A condition that succeeds, and then latches through inited, once a unit named exactly "p1" has
 * Runaway set. Unlike the other unit checks, it accepts no self-* selectors and skips null
 * entries.
 */
using UnityEngine;

[System.Serializable]
public class UnitEscapeSuccess : MonoBehaviour ,LevelAction {
	public string unitName;
	private PVEBattleManager battleManager;
	public bool inited;
	
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}
	
	public void Init(SelveLix.Data.UJObject param) {
		unitName = param.GetUtfString("p1");
	}
	
	public ActionState TickAction(LevelActionGroup sender) {
		if(inited) {
			return ActionState.Success;
		}
		foreach(PVEUnitCtrl unit in  battleManager.battleUnits) {
			if(unit!=null && unit.name.Equals(unitName) && unit.Runaway) {
				Debug.Log(" unit Runaway"+unitName);
				inited = true;
				return ActionState.Success;
			}
		}
		return ActionState.Failure;
	}
}
