using UnityEngine;

/// <summary>
/// Debug helper: P stops and Q replays the coin sound.
/// </summary>
public class testScript : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        SoundManager.Instance.PlayCoinFly(audio);
    }

	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKey(KeyCode.P))
        {
            audio.Stop();
        }
        if (Input.GetKey(KeyCode.Q))
        {
            audio.Play();
        }
	}
}
