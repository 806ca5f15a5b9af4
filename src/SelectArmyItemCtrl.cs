using UnityEngine;

public class SelectArmyItemCtrl : MonoBehaviour {
}
