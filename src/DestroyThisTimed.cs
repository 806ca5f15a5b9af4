/*
 * Destroys its game object destroyTime seconds, 5 by default, after Start.
 */
using UnityEngine;

public class DestroyThisTimed : MonoBehaviour
{
    public float destroyTime = 5f;
    void Start()
    {
        Destroy(gameObject, destroyTime);
    }
}
