/*
 * A one-shot action that pauses the battle and shows a dialog resolved by id "p1" in Init. Pause
 * is one of the states on which BehaviorCtrl stops ticking groups, so no further groups run until
 * the battle returns to Running.
 */
using UnityEngine;

[System.Serializable]
public class OpenDialog :MonoBehaviour ,LevelAction {

	public bool inited;
	public PVEDialog dialog;
	
	private PVEBattleManager battleManager;
	
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}

	public void Init(SelveLix.Data.UJObject param) {
		int dialogId = System.Convert.ToInt32(param.GetUtfString("p1"));
		dialog = battleManager.battle.GetDialogById(dialogId);
		if(dialog==null) {
			Debug.LogWarning("null dialog by id "+dialogId);
		}
	}

	public ActionState TickAction(LevelActionGroup sender) {
		if(!inited) {
			inited = true;
			battleManager.state = PVEBattleManager.State.Pause;
			battleManager.OnBattleChanged();
			Debug.Log("//show dialog " + sender.id);
			PVEDialogPanelCtrl dialogPanelCtrl = FindObjectOfType(typeof(PVEDialogPanelCtrl)) as PVEDialogPanelCtrl;
			dialogPanelCtrl.ShowDialog(dialog);
		}

		return ActionState.Success;
	}
}
