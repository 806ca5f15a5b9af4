using UnityEngine;

public class GameManager : MonoBehaviour {
}
