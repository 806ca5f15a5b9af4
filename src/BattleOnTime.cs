/*
 * A time gate that fails until the battle manager's elapsedTime reaches the time read from "p1" in
 * Init, then succeeds on every later tick; it keeps no latch of its own.
 */
using UnityEngine;

[System.Serializable]
public class BattleOnTime : MonoBehaviour ,LevelAction {

	public float time;
	private PVEBattleManager battleManager;
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}
	
	public void Init(SelveLix.Data.UJObject param) {
		time = System.Convert.ToSingle(param.GetUtfString("p1"));
	}

	public ActionState TickAction(LevelActionGroup sender) {
		if(battleManager.elapsedTime<time) {
			return ActionState.Failure;
		}
		return ActionState.Success;
	}
}
