/// <summary>
/// The build's channel ("current_stype" of the settings in ScopeHolder.globalAttr, whose
/// "{stype}.gateUrl", ".appName", ".channel" and ".uuid" entries the gates read): one per channel
/// gate, by platform.
/// </summary>
public enum SType {
	ANDROID_DRANENEX = 1,
	IOS_DRANENEX = 2,
	ANDROID_TWM_GOOGLE = 3,
	ANDROID_TWM = 4,
	IOS_TWM = 5,
	ANDROID_SAMSUNG = 6,
	ANDROID_TSTORE = 7,
	ANDROID_DUOKU = 8,
	ANDROID_DANGLE = 9,
	ANDROID_GALVORIO = 10,
	ANDROID_LENOVO = 11,
	ANDROID_MI = 12,
	ANDROID_OPPO = 13,
	ANDROID_UC = 14,
	IOS_UC = 15,
	ANDROID_VIVO = 16,
	ANDROID_WDJ = 17,
	ANDROID_YAYA = 18,
	IOS_PP = 19
}
