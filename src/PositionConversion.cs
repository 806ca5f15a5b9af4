using UnityEngine;

public class PositionConversion: MonoBehaviour {
	GameObjectCtrl cam;
	Vector3 newPos;
	// Use this for initialization
	void Start () {
			cam=GameObject.Find("GameManager").GetComponent<GameObjectCtrl>();
	}
	
	// Update is called once per frame
	void Update () {
		// Converts the pointer to world space through the manager's UI camera every frame.
		newPos=cam.uiCamera.ScreenToWorldPoint(Input.mousePosition);


	}
}
