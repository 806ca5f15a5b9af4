/*
 * Contract for objects with a settable duration and an Explode action.
 */
using UnityEngine;

public interface ExpodeCtrl
{
    float Duration { get; set;}
    void Explode();
}
