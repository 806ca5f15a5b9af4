/*
 * An action with no parameters and no effect beyond setting inited; every tick succeeds, so it
 * never holds its group back.
 */
using UnityEngine;

[System.Serializable]
public class ExtraReward : MonoBehaviour ,LevelAction {
	public bool inited;
	private PVEBattleManager battleManager;
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}
	
	public void Init(SelveLix.Data.UJObject param) {
	}
	
	public ActionState TickAction(LevelActionGroup sender) {
		if(!inited) {
			inited = true;
		}
		return ActionState.Success;
	}

}
