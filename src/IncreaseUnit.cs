/*
 * Spawns reinforcements from an extra army template. On each tick, if extraCount remains and the
 * spawn interval has passed, it checks that the target side has no more than five living units. It
 * then clones the template into a new army with a fresh random id and an owner, and creates its
 * unit controller and spawn effect. The action stays Running until the count is used up.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class IncreaseUnit : MonoBehaviour ,LevelAction {

	private PVEBattleManager battleManager;
	public static List <long> genArmyIds=new List<long>();
	public GameObject increasePSPrefab;
	public float duration;
	public int  health;
	public int extraCount;
	public long     unitId;
	/// <summary>
	/// -1 means no unit has been spawned yet, so the first tick may spawn at once.
	/// </summary>
	private float lastExtraTime=-1;
	
	private void Awake() {
		battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
	}
	
	public void Init(SelveLix.Data.UJObject param) {
		unitId = System.Convert.ToInt32(param.GetUtfString("p1"));
		duration = System.Convert.ToSingle(param.GetUtfString("p2"));
		extraCount = System.Convert.ToInt32(param.GetUtfString("p3"));
	}

	public ActionState TickAction(LevelActionGroup sender) {
		if(extraCount<=0) {
			return ActionState.Success;
		}
		// With duration 10 and a spawn at 30 s, the next spawn is allowed after 40 s. If Full
		// returns true, nothing spawns and the clock is not reset, so the check repeats on the
		// next tick.
		if(lastExtraTime==-1 || Time.time>lastExtraTime+duration) {
			if(!Full()) {
				extraCount--;
				lastExtraTime = Time.time;
				DoIncrease();
			}
		}
		return ActionState.Running;
	}

	/// <summary>
	/// Counts living units whose owner type is the template policy's camp, with friendly mapped to
	/// player; more than five counts as full. A missing template or policy counts as not full,
	/// which leaves DoIncrease to log the problem.
	/// </summary>
	private bool Full() {
		PVEArmy extraArmy = battleManager.battle.GetExtraArmyById(unitId);
		if(extraArmy == null) return false;
		PVEAIPolicy policy = battleManager.battle.GetPolicyById(extraArmy.policyId);
		if(policy==null) return false;
		int  sysCamp = policy.camp;
		if(policy.camp==PVEArmy.CAMP_FRIENDLY) {
			sysCamp = PVEArmy.CAMP_PLAYER;
		}
		int count = 0;
		foreach(PVEUnitCtrl unit in battleManager.battleUnits) {
			if(unit!=null && !unit.Dead && unit.unitInfo.owner.type==sysCamp) {
				count++;
			}
		}
		return count>5;

	}


	private void DoIncrease() {
		PVEArmy extraArmy = battleManager.battle.GetExtraArmyById(unitId);
		if(extraArmy == null) {
			Debug.LogWarning("null extra army  "+ unitId);
			return;
		}
		PVEAIPolicy policy = battleManager.battle.GetPolicyById(extraArmy.policyId);
		if(policy==null) {
			Debug.LogWarning("null extra policy "+extraArmy.policyId);
			return;
		}
		PVEArmy newUnit = new PVEArmy();
		newUnit.Update(extraArmy);

		newUnit.extra = policy.camp;


		int newUnitId;
		// Picks a random id in 1000..1999 (the int max is exclusive) and retries while the id is
		// in genArmyIds or held by an army of the battle.
		do {
			newUnitId =UnityEngine.Random.Range(1000, 2000);
		}while(genArmyIds.Contains(newUnitId) || battleManager.battle.GetArmyById(newUnitId) != null);
		newUnit.id = newUnitId;

		
		
		// Friendly armies are given to the player-type player as owner.
		int  sysCamp = newUnit.camp;
		if(newUnit.camp==PVEArmy.CAMP_FRIENDLY) {
			sysCamp = PVEArmy.CAMP_PLAYER;
		}
		PVEPlayer newOwner = battleManager.battle.GetPlayerByType(sysCamp);
		if(newOwner == null) {
			Debug.LogWarning("increase unit to camp "+extraArmy.camp  +"/"+sysCamp);
			return;
		}
		
		newUnit.owner = newOwner;
		battleManager.battle.ArmyList.Add(newUnit);
		PVEUnitCtrl pveCtrl = battleManager.CreatePVEUnit(newUnit);
		pveCtrl.Init(newUnit);
		pveCtrl.OnBattleChanged();
		battleManager.battleUnits.Add(pveCtrl);
		battleManager.IgnoreCollision(pveCtrl);
		GameObject increasePSGo = (GameObject)Instantiate(increasePSPrefab, pveCtrl.transform.position, Quaternion.identity);
		SoundManager.Instance.PlayIncreaseUnit(Vector3.zero);

	}
}
