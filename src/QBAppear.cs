using UnityEngine;

/// <summary>
/// Stone game: while enabled and the clock has time left, sends a new troop (one of armyPrefabs)
/// onto the field every interval seconds, at a random x on the far edge and facing the player.
/// Troops still walking after lifeTime seconds are removed.
/// </summary>
public class QBAppear : MonoBehaviour {
	public GameObject[] armyPrefabs;
	public float interval = 2f;
	public float minX = -5f;
	public float maxX = 5f;
	public float startZ = 30f;
	public float lifeTime = 60f;

	private float lastTime;
	private StoneTimeCtrl stoneTimeCtrl;

	void Start() {
		stoneTimeCtrl = GetComponent<StoneTimeCtrl>();
		lastTime = 0f;
	}

	void Update() {
		if (stoneTimeCtrl != null && stoneTimeCtrl.EndTime <= 0) {
			return;
		}
		lastTime += Time.deltaTime;
		if (lastTime < interval || armyPrefabs.Length == 0) {
			return;
		}
		lastTime = 0f;
		GameObject prefab = armyPrefabs[Random.Range(0, armyPrefabs.Length)];
		Vector3 pos = new Vector3(Random.Range(minX, maxX), 0f, startZ);
		GameObject army = Instantiate(prefab, pos, Quaternion.Euler(0f, 180f, 0f)) as GameObject;
		Destroy(army, lifeTime);
	}
}
