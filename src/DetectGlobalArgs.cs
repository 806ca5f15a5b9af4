/*
 * Adds a hidden debug panel that stays alive across scene loads and opens only after four fingers
 * are held still on the screen. Once open, it lists the global attributes in
 * ScopeHolder.globalAttr and lets the user edit the gate URL of the current server style. Its
 * buttons toggle the log overlay and Debug.enable. Update counts the hold time in per-slot arrays,
 * and OnGUI reads the hiden flag that Update clears. When hidden, OnGUI can still draw the queued
 * log messages if openLog is on.
 */
using UnityEngine;

public class DetectGlobalArgs : MonoBehaviour{
	const int fnt = 4;
	/// <summary>
	/// Slot i follows the touch at index i: finger stores its fingerId (-1 when free), fingerTime
	/// its accumulated stationary seconds, and fingerState becomes 1 once that time passes
	/// pressTime.
	/// </summary>
	int[] finger = new int[fnt];
	float[] fingerTime = new float[fnt];
	int[] fingerState = new int[fnt];
	float pressTime = 15f;
	
	bool hiden = true;
	
	void Awake(){
		DontDestroyOnLoad(this);
	}
	
	void Update () {
		int fc = Input.touchCount;
		// Lifting every finger resets all slots, so the hold must start again from zero.
		if (fc == 0) {
			for (int i = 0; i < fnt; i++) {
				finger[i] = -1;
				fingerTime[i] = 0;
				fingerState[i] = 0;
			}
		}
		for (int i = 0; i < fc; i++){
			if (i < fnt){
				// Only stationary touches add time; a moving touch keeps its slot and its time but
				// stops counting.
				if (Input.touches[i].phase == TouchPhase.Stationary){
					if (finger[i] == -1){
						finger[i] = Input.touches[i].fingerId;
						fingerTime[i] = 0;
					}
					for (int j = 0; j < finger.Length; j++){
						if (Input.touches[i].fingerId == finger[j]){
							fingerTime[j] += Time.deltaTime;
							if (fingerTime[j] > pressTime){
								fingerState[j] = 1;
							}
						}
					}
				}
			}
		}
		int ts = 0;
		foreach (int i in fingerState) {
			if (i == 1){
				ts ++;
			}
		}
		// All four slots must be past 15 seconds at once to open the panel; fewer touches can
		// never reach fnt.
		if (ts >= fnt){
			hiden = false;
		}
	}
	
	Vector2 scrollPos;
	
	bool openLog = false;
	string gateUrl;
	string srvstyle;
	bool debug = Debug.enable;
	void OnGUI(){
		if (hiden){
			if (openLog){
				foreach (SimpleLog log in Debug.msgQueue.ToArray()) {
					GUIStyle s = new GUIStyle();
					s.normal.textColor = Color.blue;
					// Log type 2 is drawn green, type 3 red, and any other type blue.
					if (log.type == 2){
						s.normal.textColor = Color.green;
					}else if (log.type == 3){
						s.normal.textColor = Color.red;
					}
					GUILayout.Label(log.msg, s);
				}
			}
			return;
		}
		scrollPos = GUILayout.BeginScrollView(scrollPos);		
		foreach (string key in ScopeHolder.globalAttr.Keys) {
			// The first loop sets srvstyle from "current_stype", and the second loop relies on it
			// to pick the platform keys of the current style.
			if (key.Equals("current_stype")){
				srvstyle = ScopeHolder.globalAttr[key];
			}
			if (!key.StartsWith("IOS") && !key.StartsWith("ANDROID"))
			GUILayout.Label(string.Format("{0}={1}", key, ScopeHolder.globalAttr[key]));
		}
		foreach (string key in ScopeHolder.globalAttr.Keys) {
			if (key.StartsWith (srvstyle)) {
				if (key.StartsWith ("IOS") || key.StartsWith ("ANDROID")) {
					if (key.EndsWith ("gateUrl")) {
						// The text field is seeded once from "{srvstyle}.gateUrl"; after that it
						// keeps the user's edits across frames.
						if (string.IsNullOrEmpty (gateUrl)) {
							gateUrl = ScopeHolder.globalAttr [string.Format ("{0}.gateUrl", srvstyle)];
						}
						gateUrl = GUILayout.TextField (gateUrl);
					} else {
						GUILayout.Label (string.Format ("{0}={1}", key, ScopeHolder.globalAttr [key]));
					}
				}
			}
		}
		GUILayout.EndScrollView();
		if (GUILayout.Button("open log:"+openLog)){
			openLog = !openLog;
		}
		if (GUILayout.Button ("Debug:" + debug)) {
			debug = !debug;
			Debug.enable = debug;
			if (Util.GetDeviceType () == DeviceType.IOS) {
				Debug.MAX_MSG_COUNT = 60;
			}
		}
		if (GUILayout.Button("exit")){
			// The URL is written back, and scene 1 reloaded, only when the edited URL is non-empty
			// and differs from the stored one; in every case the panel hides and its edit state is
			// cleared.
			if (!string.IsNullOrEmpty(gateUrl)
			    && !gateUrl.Equals(ScopeHolder.globalAttr[string.Format("{0}.gateUrl", srvstyle)])){
				ScopeHolder.globalAttr[string.Format("{0}.gateUrl", srvstyle)] = gateUrl;
				StartCoroutine(Util.LoadScene(1));
			}
			hiden = true;
			gateUrl = null;
			srvstyle = null;
		}
	}
}
