/*
 * Passes network transform updates to the TransformInterpolation on the same object, but only
 * while this component is enabled. Updates arriving while it is disabled are dropped.
 */
using UnityEngine;

public class TransformReceiver : MonoBehaviour {
    private PVPUnitCtrl ctrl;
    private TransformInterpolation interpolator;
    private bool running = false;

    private void Awake() {
        ctrl = gameObject.GetComponent<PVPUnitCtrl>();
        interpolator = gameObject.GetComponent<TransformInterpolation>();
    }

    private void OnEnable() {
        running = true;
    }

    private void OnDisable() {
        running = false;
    }

    public void Receive(NetTransform ntransform) {
        if (!running) {
            return;
        }

        interpolator.ReceivedTransform(ntransform);
    }
}
