using UnityEngine;

public class ArmyPivotCtrl : MonoBehaviour {
}
