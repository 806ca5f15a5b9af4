using UnityEngine;

public class TransformInterpolation : MonoBehaviour {
}
