/*
 * A one-shot action. It records on the battle whether the player passed ("p1" equal to 1) and
 * calls the battle manager's OnFinish; later ticks only return Success.
 */
using UnityEngine;
/// <summary>
/// Player or npc pass.
/// </summary>

[System.Serializable]
public class FinishBattle : MonoBehaviour ,LevelAction {

	public bool playerPass;
	public bool inited;
	
	private PVEBattleManager battleManager;
	
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}
	
	public void Init(SelveLix.Data.UJObject param) {
		playerPass = System.Convert.ToInt32(param.GetUtfString("p1"))==1;
	}

	public ActionState TickAction(LevelActionGroup sender) {
		if(!inited) {
			inited = true;
			battleManager.battle.playerPass = playerPass;
			battleManager.OnFinish();
		}
		return ActionState.Success;
	}
}
