/*
 * A condition that succeeds once any unit matching "p1" (a name, or the self-gen, self-armys or
 * self-units selectors) has lost at least "p2" health points. The health field holds lost points,
 * not a percentage. Success latches through inited.
 */
using UnityEngine;

[System.Serializable]
public class SpecifiedUnitsDie : MonoBehaviour ,LevelAction {

	public int health;
	public string unitName;
	public bool inited;
	
	private PVEBattleManager battleManager;

	
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}
	public void Init(SelveLix.Data.UJObject param) {
		unitName = param.GetUtfString("p1");
		health = System.Convert.ToInt32(param.GetUtfString("p2"));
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
				// For example, maxHealth 500 and health 380 give 120 lost, which passes for any
				// "p2" up to 120; dead units are not excluded from this check.
				float health_un = unit.maxHealth-unit.health;
				if(health_un>=health) {
					inited = true;
					return ActionState.Success;
				}
			}
		}
		return ActionState.Failure;
	}
}
