/*
 * A one-shot action. On its first tick it sets the health of matching living units to a percentage
 * of their maximum. "p1" names a unit, or one of the player-camp selectors: "self-gen" (prototype
 * 10), "self-armys" (other prototypes) or "self-units" (all).
 */
using UnityEngine;

[System.Serializable]
public class ChangeUnitHealth : MonoBehaviour ,LevelAction {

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
		if(!inited) {
			inited = true;
			foreach(PVEUnitCtrl unit in  battleManager.battleUnits) {
				if(!unit.Dead) {
					if(unit.name.Equals(unitName)||
					   (unitName.Equals("self-gen")&& unit.camp==PVEArmy.CAMP_PLAYER && unit.unitInfo.prototypeId==10) ||
					   (unitName.Equals("self-armys")&& unit.unitInfo.camp==PVEArmy.CAMP_PLAYER && unit.unitInfo.prototypeId!=10) ||
					   (unitName.Equals("self-units")&& unit.unitInfo.camp==PVEArmy.CAMP_PLAYER)
					   ) {
						// For example, maxHealth 90 and health 25 give 22.5, which CeilToInt
						// rounds up to 23.
						float health_un = unit.maxHealth * (health/100.0f);
						unit.SetHealth(Mathf.CeilToInt(health_un));
					}
				}
			}
		}
		return ActionState.Success;
	}
}
