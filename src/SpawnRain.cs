/*
 * Starts a storm on its first tick: plays the rain sound, creates the rain prefab with a
 * BattleRainCtrl for the "p1" duration, and returns Running. About one second later it calls
 * OnOutFire on every BattleFireCtrl in the scene, and it succeeds from then on.
 */
using UnityEngine;

[System.Serializable]
public class SpawnRain : MonoBehaviour ,LevelAction {

	public GameObject rainPrefab;
	private PVEBattleManager battleManager;
	public bool inited;

	public float duration;

	public float rainTime;
	private void Awake() {
	battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
}
	
	public void Init(SelveLix.Data.UJObject param) {
		duration = System.Convert.ToInt32(param.GetUtfString("p1"));
	}
	
	public ActionState TickAction(LevelActionGroup sender) {
		if(!inited) {
			inited = true;
			rainTime = Time.time;
			SoundManager.Instance.PlayStormRain(Vector3.zero);
			GameObject go = (GameObject)Instantiate(rainPrefab);
			BattleRainCtrl rainCtrl = go.AddComponent<BattleRainCtrl>();
			rainCtrl.Init(duration);

			return ActionState.Running;
		}
		if(rainTime!=-1) {

			if(Time.time < rainTime+1) {
				//wait for rain particle
				return ActionState.Running;
			}else {
				// -1 marks the fires as handled, so later ticks go straight to Success.
				rainTime = -1;
				BattleFireCtrl[] fires = FindObjectsOfType(typeof(BattleFireCtrl)) as BattleFireCtrl[];
				foreach(BattleFireCtrl fire in fires) {
					fire.OnOutFire();
				}
			}

		}

		return ActionState.Success;
	}


}
