/*
 * A timer that starts counting only once it has been ticked. The first TickAction sets inited, and
 * from then on Update adds frame time while the battle is Running. Ticks succeed once that sum
 * reaches "p1" seconds.
 */
using UnityEngine;

[System.Serializable]
public class ElapsedTimer : MonoBehaviour ,LevelAction {

	public float time;
	private PVEBattleManager battleManager;
	private float elapsedTime;
	bool inited;
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}
	
	public void Init(SelveLix.Data.UJObject param) {
		time = System.Convert.ToSingle(param.GetUtfString("p1"));
		elapsedTime = 0;
	}

	public ActionState TickAction(LevelActionGroup sender) {
		if(!inited) {
			inited = true;
		}
		if(elapsedTime<time) {
			return ActionState.Failure;
		}
		return ActionState.Success;
	}

	private void Update() {
		if(!inited) return;
		if(battleManager.state==PVEBattleManager.State.Running) {
			elapsedTime+=Time.deltaTime;
		}
	}
}
