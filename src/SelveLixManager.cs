using UnityEngine;
using SelveLix;

/// <summary>
/// Holds the game's NetClient for all scenes and drives it from the frame loop. On Awake it fills
/// ScopeHolder.globalAttr from the global_config text resource (key=value lines).
/// </summary>
public class SelveLixManager : MonoBehaviour {
	private static SelveLixManager instance;

	/// <summary>
	/// The manager of the scene, or a new one on its own object when the scene has none.
	/// </summary>
	public static SelveLixManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(SelveLixManager)) as SelveLixManager;
			}
			if (instance == null) {
				instance = new GameObject("SelveLixManager").AddComponent<SelveLixManager>();
			}
			return instance;
		}
	}

	private NetClient client;

	public NetClient Client {
		get {
			if (client == null) {
				client = new NetClient();
			}
			return client;
		}
	}

	void Awake(){
		if (instance != null && instance != this) {
			// A scene loaded again brings its own manager; the first one stays.
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		if (ScopeHolder.globalAttr.Count == 0) {
			TextAsset config = Resources.Load("global_config") as TextAsset;
			if (config != null) {
				Util.ReadDictionary(config.text, ScopeHolder.globalAttr);
			} else {
				Debug.LogWarning("global_config not found; ScopeHolder.globalAttr stays empty");
			}
		}
	}

	void Update(){
		Client.Update();
	}
}
