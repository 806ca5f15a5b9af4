using UnityEngine;

public class ReportSideCtrl : MonoBehaviour {
}
