using UnityEngine;

public class TablePanelClipOverlay : MonoBehaviour {
}
