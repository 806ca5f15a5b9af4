/*
 * A condition that succeeds, and then latches, once any unit matching "p1" (a name, or the
 * self-gen, self-armys or self-units selectors) is strictly closer than radius to reachPoint.
 */
using UnityEngine;

[System.Serializable]
public class UnitReachSpecifiedPosition : MonoBehaviour ,LevelAction {

	public string unitName;
	public Vector3 reachPoint;
	private PVEBattleManager battleManager;
	public bool inited;
	private float radius = 3f;
	
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}
	
	public void Init(SelveLix.Data.UJObject param) {
		unitName = param.GetUtfString("p1");
		string pointAndGroundId = param.GetUtfString("p2");
		// Init replaces the default radius of 3 with the value of "p3".
		radius= System.Convert.ToSingle( param.GetUtfString("p3"));
		// "p2" may carry further ';'-separated values after the point, but only the first value is
		// used.
		string[] arrayParams = pointAndGroundId.Split(new char[]{';'});
		reachPoint = Util.ParsePoint(arrayParams[0]);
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
				// The distance is measured in 3D, so height differences count as well; dead units
				// are not excluded.
				float distance = Vector3.Distance(unit.transform.position, reachPoint);
				if(distance<radius) {
					inited = true;
					return ActionState.Success;
				}
			}
		}
		return ActionState.Failure;
	}
}
