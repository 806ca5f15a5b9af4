/*
 * A one-shot action. On its first tick it gives the policy chosen by id "p2" to every living unit
 * whose name matches "p1" and that implements IAIPolicy. It records the policy id on the unit info
 * and calls InitAIPolicy.
 */
using UnityEngine;

[System.Serializable]
public class ChangeUnitAI : MonoBehaviour ,LevelAction {

	public string unitName;
	public PVEAIPolicy policy;
	public bool inited;
	
	private PVEBattleManager battleManager;

	
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}

	
	public void Init(SelveLix.Data.UJObject param) {
		unitName = param.GetUtfString("p1");
		int policyId = System.Convert.ToInt32(param.GetUtfString("p2"));
		// The lookup runs in Init, so battleManager must already have been set by Awake.
		policy = battleManager.battle.GetPolicyById(policyId);
		if(policy==null) {
			Debug.LogWarning("policy not found by id "+policyId);
		}
	}

	public ActionState TickAction(LevelActionGroup sender) {
		if(!inited) {
			inited = true;
			foreach(PVEUnitCtrl unit in  battleManager.battleUnits) {
				if(unit.name.Equals(unitName) && !unit.Dead && unit is IAIPolicy) {
					unit.unitInfo.policyId = policy.id;
					IAIPolicy unitAI = (IAIPolicy)unit;
					unitAI.InitAIPolicy(policy);
				}
			}
		}
		return ActionState.Success;
	}
}
