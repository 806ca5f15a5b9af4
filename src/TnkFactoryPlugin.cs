/*
 * Keeps its object across scenes and, on Android, creates a Java object and calls its "init"
 * method once at Start.
 */
using UnityEngine;

public class TnkFactoryPlugin : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
		TouchTnkAd();
	}

	public static void TouchTnkAd()
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		// A new Java object is created on every call and is not kept after the call.
		AndroidJavaObject _plugin= RalvotraAndroidPlugin.CreateJavaObject
			("com.tstore.dev.sg.AdTstoreTnk");
		_plugin.Call("init");
	}
	
}
