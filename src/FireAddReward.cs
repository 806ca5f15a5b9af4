/*
 * On its first tick, appends the reward id parsed from "p1" as a long to the battle's reward id
 * list. The inited latch stops the id from being added again on later ticks.
 */
using UnityEngine;

[System.Serializable]
public class FireAddReward : MonoBehaviour ,LevelAction {
	private PVEBattleManager battleManager;
	private long rewardId;
	 bool inited;
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}
	
	public void Init(SelveLix.Data.UJObject param) {
		rewardId = long.Parse(param.GetUtfString("p1"));
	}

	public ActionState TickAction(LevelActionGroup sender) {
		if(!inited) {
			inited = true;
			battleManager.battle.rewardIdList.Add(rewardId);
		}
		return ActionState.Success;
	}

}
