using UnityEngine;

/// <summary>
/// Keeps the server clock (UserManager.curTime, seconds) running between replies that set it:
/// once Init has been called, each frame adds the frame's time. It lives across scene loads.
/// </summary>
public class TimeManager : MonoBehaviour {
	private static TimeManager instance;
	private bool running;

	public static TimeManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(TimeManager)) as TimeManager;
			}
			if (instance == null) {
				instance = new GameObject("TimeManager").AddComponent<TimeManager>();
			}
			return instance;
		}
	}

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Init() {
		running = true;
	}

	void Update() {
		if (running) {
			UserManager.curTime += Time.deltaTime;
		}
	}
}
