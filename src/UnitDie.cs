/*
 * A condition that succeeds, and then latches, once a unit matching "p1" (by name, or the
 * self-gen, self-armys or self-units selectors) is dead without having run away; otherwise it
 * fails.
 */
using UnityEngine;

[System.Serializable]
public class UnitDie : MonoBehaviour ,LevelAction {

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
			if(unit.name.Equals(unitName)||
			   (unitName.Equals("self-gen")&& unit.camp==PVEArmy.CAMP_PLAYER && unit.unitInfo.prototypeId==10) ||
			   (unitName.Equals("self-armys")&& unit.unitInfo.camp==PVEArmy.CAMP_PLAYER && unit.unitInfo.prototypeId!=10) ||
			   (unitName.Equals("self-units")&& unit.unitInfo.camp==PVEArmy.CAMP_PLAYER)
			   ) {
				// Units with Runaway set are skipped, so escaping does not count as dying here.
				if(unit.Dead && !unit.Runaway) {
					Debug.Log(" unit die"+unitName+"/"+sender.id);
					inited = true;
					return ActionState.Success;
				}
			}
		}
		return ActionState.Failure;
	}
}
