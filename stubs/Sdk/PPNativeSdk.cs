// Stand-in for the native side of the PP channel's iOS sign-in SDK, which the app's host starts and
// which answers the game's login callback by name (GateManagerPP.LoginCallBack). No store account
// can be had here: once the gate has started, it signs in a stand-in user made from the device id.
using UnityEngine;

public class PPNativeSdk : MonoBehaviour {
	bool answered;

	void Update() {
		GameObject gate = GameObject.Find("GateManagerPP");
		if (!answered && gate != null) {
			answered = true;
			Debug.Log("PP SDK stand-in: signed in as the device's stand-in user");
			gate.SendMessage("LoginCallBack", "PP-" + SystemInfo.deviceUniqueIdentifier);
		}
	}
}
