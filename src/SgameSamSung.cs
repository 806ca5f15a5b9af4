using UnityEngine;

/// <summary>
/// Holds only a path string set on the component; it has no behaviour.
/// </summary>
public class SgameSamSung : MonoBehaviour
{

    public string path;

    // Use this for initialization
    void Start()
    {
    }
}
