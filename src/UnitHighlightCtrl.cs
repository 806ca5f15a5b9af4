/*
 * Highlight ring: each OnStay call shows the renderer and restarts the timer. Update spins the
 * ring until duration seconds pass without another OnStay, then hides it and stops.
 */
using UnityEngine;

public class UnitHighlightCtrl : MonoBehaviour {
    public float duration = 1f;
    public float rotateSpeed = 50;
    float lastlightTime=0;
    bool inited;
    void Update()
    {
        if (!inited)
            return;
        lastlightTime += Time.deltaTime;
        if (lastlightTime > duration)
        {
            inited = false;
            transform.renderer.enabled = false;
        }
        transform.Rotate(Vector3.up, Time.deltaTime * rotateSpeed);
    }

    public void OnStay()
    {
        inited = true;
        lastlightTime = 0f;
        transform.renderer.enabled = true;
    }
}
