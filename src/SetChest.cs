using UnityEngine;

public class SetChest : MonoBehaviour
{
    public GameObject chestPrefab;
    ChestDropCtrl dropCtrl;
    int countCtrl;
    float chestTimer;
    public int nextChest = 2;
	// Use this for initialization
	void Start () {
	
	}
	
    void Awake()
    {
    }

	// Update is called once per frame
	void Update () {
        // Spawns once every nextChest seconds, using elapsed frame time.
        chestTimer += Time.deltaTime;
        if (chestTimer >= nextChest)
        {
            chestTimer -= nextChest;
            Debug.Log(Time.time);
            Vector3 pos = new Vector3(Random.Range(-4, 4), 0, Random.Range(-4, 4));
            Instantiate(chestPrefab, pos, Quaternion.identity);
        }
	}
}
