using UnityEngine;

public class GateManager : MonoBehaviour {
}
