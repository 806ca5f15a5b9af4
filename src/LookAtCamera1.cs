/*
 * Triples the object's scale once, then turns it toward the main camera every frame.
 */
using UnityEngine;

public class LookAtCamera1 : MonoBehaviour
{
	private Vector3 pos = new Vector3(3f, 3f, 3f);

	private void Start()
	{
		base.transform.localScale = this.pos;
	}

	private void Update()
	{
		base.gameObject.transform.LookAt(Camera.main.transform);
	}
}
