using UnityEngine;

/// <summary>
/// The login scene's controller. On Start it puts the device ids that the account managers and
/// gates read into ScopeHolder.attr (macaddr, udid, the Android paths and ids; this host has no
/// SIM or IMEI, so those stay empty) and starts the channel's GateEntry, which outlives the scene.
/// </summary>
public class GateManager : MonoBehaviour {
	void Start() {
		ScopeHolder.attr["macaddr"] = SystemInfo.deviceUniqueIdentifier;
		ScopeHolder.attr["udid"] = SystemInfo.deviceUniqueIdentifier;
		ScopeHolder.attr["android_sdcard_path"] = Application.persistentDataPath;
		ScopeHolder.attr["ADD_IMEI"] = string.Empty;
		ScopeHolder.attr["ADD_SimSerialNumber"] = string.Empty;
		ScopeHolder.attr["ADD_ID"] = SystemInfo.deviceUniqueIdentifier;

		GateEntry entry = FindObjectOfType(typeof(GateEntry)) as GateEntry;
		entry.Init();
	}
}
