using UnityEngine;

/// <summary>
/// A pool of cacheSize inactive copies of one prefab for Spawner. The next inactive copy is handed
/// out; when all are in use the oldest one is taken back and handed out again.
/// </summary>
[System.Serializable]
public class ObjectCache {
	public GameObject prefab;
	public int cacheSize = 10;

	private GameObject[] objects;
	private int cacheIndex = 0;

	public void Initialize() {
		objects = new GameObject[cacheSize];
		for (int i = 0; i < cacheSize; i++) {
			objects[i] = GameObject.Instantiate(prefab) as GameObject;
			objects[i].SetActiveRecursively(false);
			objects[i].name = objects[i].name + i;
		}
	}

	public GameObject GetNextObjectInCache() {
		GameObject obj = null;
		for (int i = 0; i < cacheSize; i++) {
			obj = objects[cacheIndex];
			if (!obj.active) {
				break;
			}
			cacheIndex = (cacheIndex + 1) % cacheSize;
		}
		// Every copy is in use: the one at cacheIndex, handed out longest ago, is recalled.
		if (obj.active) {
			Spawner.Instance.DestroyIt(obj);
		}
		cacheIndex = (cacheIndex + 1) % cacheSize;
		return obj;
	}
}
