/*
 * Explode destroys this object 15 seconds later; Duration only stores a value this class never
 * reads.
 */
using UnityEngine;

public class FireExpodeCtrl : MonoBehaviour,ExpodeCtrl {
	public float duration = 0.2f;
	#region ExpodeCtrl implementation
	public void Explode ()
	{
		Destroy (gameObject,15);
	}

	public float Duration {
		get {
			return duration;
		}
		set {
			duration = value;
		}
	}
	#endregion
}
