/*
 * Pans the assigned camera over the world X/Z plane while W, A, S or D is held, at 0.8 units per
 * second scaled by frame time.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {

    public Camera myCamera;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKey(KeyCode.D))
        {
            // Space.World keeps movement on world axes whatever the camera's rotation; holding
            // opposite keys cancels out within a frame.
            myCamera.transform.Translate(Vector3.right * Time.deltaTime * 0.8f, Space.World);
        }
        if (Input.GetKey(KeyCode.A))
        {
            myCamera.transform.Translate(-Vector3.right * Time.deltaTime * 0.8f, Space.World);
        }
        if (Input.GetKey(KeyCode.W))
        {
            myCamera.transform.Translate(Vector3.forward * Time.deltaTime * 0.8f, Space.World);
        }
        if (Input.GetKey(KeyCode.S))
        {
            myCamera.transform.Translate(-Vector3.forward * Time.deltaTime * 0.8f, Space.World);
        }
	}
}
