using UnityEngine;

public class DestroyThis : MonoBehaviour
{
    void Start()
    {
        SoundManager.Instance.PlayCoinFly(audio);
    }
    // Update is called once per frame
    void Update ()
    {
        // Runs every frame. The delay scheduled on the first frame ends the object about 2 s after
        // it starts.
        Destroy(gameObject, 2);
    }
}
