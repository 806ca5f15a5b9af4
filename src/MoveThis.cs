/*
 * Moves the object every frame in its own local axes, at a speed in units per second.
 */
using UnityEngine;

public class MoveThis : MonoBehaviour
{
    public float translationSpeedX = 0;
    public float translationSpeedY = 1f;
    public float translationSpeedZ = 0;
    void Update ()
    {
        // Scaling by deltaTime makes the speed frame-rate independent. The default moves one unit
        // per second along Y.
        transform.Translate(new Vector3(translationSpeedX, translationSpeedY, translationSpeedZ) * Time.deltaTime);
    }
}
