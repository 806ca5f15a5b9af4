using UnityEngine;

public class SGameBuildingCtrl : MonoBehaviour {
}
