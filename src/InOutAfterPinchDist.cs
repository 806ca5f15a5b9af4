using UnityEngine;

public class InOutAfterPinchDist : MonoBehaviour {
}
