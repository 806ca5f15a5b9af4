/*
 * Drives one falling-stone drop. Init spawns the stone model, places it from the drop item's
 * transform data and makes this object follow the model's "lq" child. The first contact with a
 * ground-layer collider reports the drop id to the BattleManager, removes the drop from the
 * manager's map and schedules both objects for destruction.
 */
using UnityEngine;

public class FallingStoneCtrl : MonoBehaviour, PVPDropCtrl {
    public GameObject stonePrefab;

    private PVPDropItem dropItem;
    private BattleManager battleManager;

    public bool triggered = false;
    private bool running = false;
    private Vector3 fallPos = new Vector3();
    private GameObject dpObj;

    private void Awake() {
        battleManager = FindObjectOfType(typeof(BattleManager)) as BattleManager;
    }

    public void Init(PVPDropItem dropItem) {
        this.dropItem = dropItem;
        // Init can re-arm a reused controller, so the trigger flag and collider are reset at the
        // end, after the follow target is set up.
        running = true;
        dpObj = Instantiate(stonePrefab) as GameObject;
        dropItem.trans.Update(dpObj.transform);
        Transform lq = dpObj.transform.FindChild("lq");
        transform.GetComponent<RelateFollowCtrl>().Init(lq.transform, Vector3.zero);
        SoundManager.Instance.PlayFallStoneAppear(dpObj.transform.position);

        triggered = false;
        transform.collider.enabled = true;
    }

    private void OnTriggerEnter(Collider other) {
        // The flag and the collider disabled below keep any later ground contact from reporting
        // the same drop twice.
        if (triggered) {
            return;
        }

        if (other.gameObject.layer != BattleLayer.GroundLayer) {
            return;
        }

        triggered = true;
        transform.collider.enabled = false;

        // Stops following the model so this object stays where it hit the ground.
        transform.GetComponent<RelateFollowCtrl>().running = false;
        SoundManager.Instance.PlayFallStoneDropped(audio);

        if (dpObj != null) {
            // The model is destroyed after 15 seconds and this object after 5, so the visual stone
            // outlasts its controller by 10 seconds.
            Destroy(dpObj, 15);
        }

        battleManager.SendTriggerFallStone(dropItem.id);
        battleManager.dropCtrlMap.Remove((long)dropItem.id);
        Destroy(gameObject, 5);
    }

    public void TriggerItem(object trigger) {
    }

    public void Disappear() {
    }
}
