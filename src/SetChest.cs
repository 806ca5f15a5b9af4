using UnityEngine;

public class SetChest : MonoBehaviour
{
    public GameObject chestPrefab;
    ChestDropCtrl dropCtrl;
    int countCtrl;
    public int nextChest = 2;
	// Use this for initialization
	void Start () {
	
	}
	
    void Awake()
    {
    }

	// Update is called once per frame
	void Update () {
        // Meant to spawn every nextChest seconds. Depending on frame timing a window may be missed
        // or hit on more than one frame.
        if (Time.time % nextChest < 0.01)
        {
            Debug.Log(Time.time);
            Vector3 pos = new Vector3(Random.Range(-4, 4), 0, Random.Range(-4, 4));
            Instantiate(chestPrefab, pos, Quaternion.identity);
        }
	}
}
