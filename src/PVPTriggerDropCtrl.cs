using UnityEngine;

/// <summary>
/// A pickup on the PVP field (drop type 1 a chest, 2 a defence boost, 3 a life recovery), the
/// PVPDropCtrl that BattleManager places for the battle's "drops": it stands where the server put it
/// and is taken once, by the first of the player's living units that walks into it; the battle
/// server's answer says what it gave (PVPTriggerChest, PVPTriggerPowerDefense, PVPTriggerRecoverLife).
/// </summary>
public class PVPTriggerDropCtrl : MonoBehaviour, PVPDropCtrl {
	private PVPDropItem dropItem;
	private BattleManager battleManager;
	private bool triggered;

	void Awake() {
		battleManager = FindObjectOfType(typeof(BattleManager)) as BattleManager;
	}

	public void Init(PVPDropItem item) {
		dropItem = item;
		item.trans.Update(transform);
	}

	void OnTriggerEnter(Collider other) {
		PVPUnitCtrl unit = other.GetComponent<PVPUnitCtrl>();
		if (unit != null && unit.unitInfo != null && unit.unitInfo.owner.Self && !unit.Dead) {
			TriggerItem(unit);
		}
	}

	public void TriggerItem(object trigger) {
		if (triggered) {
			return;
		}
		triggered = true;
		battleManager.SendTriggerItem(dropItem.id, ((PVPUnitCtrl)trigger).unitInfo.id);
	}

	public void Disappear() {
		Destroy(gameObject);
	}
}
