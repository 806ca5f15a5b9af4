using UnityEngine;

/// <summary>
/// Holds the UI and main cameras, found by name in Start; ChestDropCtrl uses them to map world
/// points to UI space.
/// </summary>
public class MyCamera : MonoBehaviour
{
    public Camera uiCamera;
    public Camera camera;

    // Use this for initialization
    void Start()
    {
        uiCamera = GameObject.Find("UI Camera").GetComponent<Camera>();
        camera = GameObject.Find("Main Camera").GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
