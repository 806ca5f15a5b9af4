/*
 * A condition that succeeds, and then latches, once a living unit matching "p1" has lost at least
 * "p2" percent of its maximum health.
 */
using UnityEngine;

[System.Serializable]
public class UnitOnHealth : MonoBehaviour ,LevelAction {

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
				// maxHealth 200 and health 150 give a lost fraction of 0.25, so any "p2" of 25 or
				// less passes; units at health 0 are skipped.
				float health_un = (unit.maxHealth-unit.health)/(float)unit.maxHealth;
				if(unit.health > 0 && health<=health_un*100) {
					inited = true;
					return ActionState.Success;
				}
			}
		}
		return ActionState.Failure;
	}
}
