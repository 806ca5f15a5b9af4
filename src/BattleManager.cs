using UnityEngine;

public class BattleManager : MonoBehaviour {
}
