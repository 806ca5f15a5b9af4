/*
 * Destroys its game object once the duration field has been counted down to zero, starting after
 * the component is enabled.
 */
using UnityEngine;

public class DestoryAfterSeconds : MonoBehaviour
{
    public float duration = 2f;
    private bool running = false;

    void OnEnable()
    {
            running = true;
    }


    void Update()
    {
        if (!running)
            return;

        // This subtracts from the public duration field itself, so if the component is disabled
        // and re-enabled, the countdown resumes from what was left.
        duration -= Time.deltaTime;
        if (duration <= 0) 
        {
            running = false;
            Destroy(gameObject);
        }
    }
}
