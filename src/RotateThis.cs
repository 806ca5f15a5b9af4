/*
 * Spins the object each frame around its local axes at rates in degrees per second, 90 about X by
 * default.
 */
using UnityEngine;

public class RotateThis : MonoBehaviour
{
    public float rotationSpeedX = 90f;
    public float rotationSpeedY = 0;
    public float rotationSpeedZ = 0;

    public Vector3 rotationVector;

    void Awake()
    {
        rotationVector = new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ);    
    }

    void Update ()
    {
        // The vector is rebuilt from the speed fields every frame, so changing them at runtime
        // takes effect at once. The rotationVector made in Awake is not read here.
        transform.Rotate(new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ) * Time.deltaTime);
    }
}
