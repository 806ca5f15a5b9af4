using UnityEngine;

public class CustomUIToggle : MonoBehaviour {
}
