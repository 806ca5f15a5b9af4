using UnityEngine;
using System.Collections.Generic;
 
/// Spawns instances of prefabs and caches them for better performance
public class Spawner : MonoBehaviour {
	
	/// <summary>
	/// Each cache is matched by its prefab reference. Caches are initialized in Awake, before Spawn
	/// can draw from them.
	/// </summary>
	public ObjectCache[] caches;
	public Dictionary<GameObject, bool> activeCachedObjects; // keeps track of which object are currently active
	
	static Spawner s_Instance = null;
		
	public static Spawner Instance {
		get {
			if (s_Instance == null) {
				s_Instance = GameObject.FindObjectOfType(typeof (Spawner)) as Spawner;
				
				if (s_Instance == null && Application.isEditor) {
					Debug.LogError("Could not locate a Spawner object");
				}
			}
			
			return s_Instance;
		}
	}
	
	void Awake() {
		// Awake overwrites any instance the Instance getter found earlier, so the last Spawner to
		// wake becomes the current one.
		s_Instance = this;
		
		for (int i = 0; i < caches.Length; i++) {
			caches[i].Initialize();
		}
		
		activeCachedObjects = new Dictionary<GameObject, bool>();		
	}
	
	public void OnDestroy() {
		s_Instance = null;
	}
	
	/// returns an instance of the prefab that is active in the scene
	public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation) {
			
		// find the cache for this prefab
		ObjectCache cacheForPrefab = null;
		// There is no break, so if two caches hold the same prefab, the later one in the array is
		// used.
		for (int i = 0; i < caches.Length; i++) {
			if (caches[i].prefab == prefab) {
				cacheForPrefab = caches[i];
			}
		}
		
		// A prefab without a cache gets a fresh instance. It is not recorded in
		// activeCachedObjects, so DestroyIt really destroys it.
		if (cacheForPrefab == null) {					
			// didn't find a matching cache, instantiate
			return Instantiate(prefab, position, rotation) as GameObject;
		}
		
		// get an instance from the cache
		GameObject instance = cacheForPrefab.GetNextObjectInCache();
		instance.transform.position = position;
		instance.transform.rotation = rotation;
		instance.SetActiveRecursively(true);
		
		// mark that we know this one is active
		activeCachedObjects[instance] = true;
		
		return instance;
	}
	
	public void DestroyIt(GameObject objectToDestroy) {
		// Only objects ever handed out from a cache are keys here. They are deactivated and kept
		// for reuse, while anything else is destroyed.
		if (activeCachedObjects.ContainsKey(objectToDestroy)) {
			objectToDestroy.SetActiveRecursively(false);
			
			// mark that this one isn't active
			activeCachedObjects[objectToDestroy] = false;
		} else {
			Destroy(objectToDestroy);
		}
	}
}
