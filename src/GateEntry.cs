using UnityEngine;

public class GateEntry : MonoBehaviour {
	public virtual void Init() {
	}

	public virtual void CheckAccount(bool check) {
	}
}
