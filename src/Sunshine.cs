/*
 * A one-shot action. On its first tick it finds a BattleRainCtrl in the scene and calls OnSunshine
 * on it; when no rain is present it does nothing. It succeeds on every tick.
 */
using UnityEngine;

[System.Serializable]
public class Sunshine : MonoBehaviour ,LevelAction {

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
			BattleRainCtrl  rainCtrl = FindObjectOfType(typeof(BattleRainCtrl)) as BattleRainCtrl;
			if(rainCtrl!=null) {
				rainCtrl.OnSunshine();
			}
		}
		return ActionState.Success;
	}
}
