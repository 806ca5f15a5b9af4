using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using SelveLix.Data;
using UnityEngine;

/// <summary>
/// The game's static helpers: scene loading, per-user pref keys, icon sheet UVs, time checks,
/// transform parenting and small parsers.
/// </summary>
public static class Util {
	public delegate void ChangeUIEventCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destroyCallBack, out bool closePanel, ChangeUIEventArgs attribute);

	public delegate void UIEventHandler(object sender, ChangeUIEventArgs args);

	public enum GenFunctionTaskType {
		JiangJun = 1,
		Yitong = 2,
		Qingyi = 3,
		Ckkb = 4
	}

	// The function list type the tabs reload (GeneralManagerPanelCtrl.TYPE_*): the function tab sends
	// LieUtenant (TYPE_GENERAL_FUNCTION), the jiangjunfu tab JiangJun (TYPE_JIANGJUNFU).
	public enum GeneralRoleType {
		LieUtenant = 1,
		JiangJun = 2
	}

	// The free generals' list of the function tabs: they send Normal and take only the reply of sid 3.
	public enum GeneralFreeState {
		Normal = 3
	}

	public const int CONSTANT_1 = 1;
	public const int INDEX_0 = 0;
	public const int INDEX_1 = 1;

	// Icon sheets: 64 px cells, 16 to a row; army portraits 90 px, 10 to a row; wait frames 32 px.
	const int ICON_SIZE = 64;
	const int ICON_COLUMNS = 16;
	const int ARMY_PIC_SIZE = 90;
	const int ARMY_PIC_COLUMNS = 10;
	const int WAIT_SIZE = 32;
	// PVE battle maps are the levels after the PVE map (scene 3); PVP battles follow them.
	const int PVE_WAR_LEVEL_BASE = 3;
	const int PVP_WAR_LEVEL_BASE = 10;

	/// <summary>Army prototype id to its cell in the 64 px icon sheet.</summary>
	public static Dictionary<int, int> armyRel = new Dictionary<int, int>() {
		{1, 41}, {2, 42}, {3, 43}, {4, 44}, {5, 45}, {6, 46}, {7, 47},
		{8, 48}, {9, 49}, {10, 50}, {11, 51}, {12, 52}, {13, 53}, {14, 54}
	};

	/// <summary>Army prototype id to the damage taken per military medal dropped.</summary>
	public static Dictionary<int, int> militaryMedal = new Dictionary<int, int>() {
		{1, 100}, {2, 100}, {3, 120}, {4, 120}, {5, 150}, {6, 150},
		{7, 200}, {8, 200}, {9, 150}, {11, 150}, {12, 200}
	};

	/// <summary>Resource prototype id (1 food, 2 gold, 3 wood, 4 stone, 5 iron, 6 cash) to its icon cell.</summary>
	static Dictionary<int, int> resIcon = new Dictionary<int, int>() {
		{1, 33}, {2, 10}, {3, 34}, {4, 35}, {5, 36}, {6, 12}
	};

	/// <summary>When the last scene load started; the scenes log their load time against it.</summary>
	public static DateTime LoadTime = DateTime.Now;

	/// <summary>
	/// Shows the loading panel, yields one frame so it can draw, then loads the level.
	/// </summary>
	public static IEnumerator LoadScene(int scene) {
		LoadTime = DateTime.Now;
		LevelLoadCtrl.Instance.ShowPanel();
		yield return null;
		Application.LoadLevel(scene);
	}

	public static bool IsInAssignScene(int scene) {
		return Application.loadedLevel == scene;
	}

	public static int GetPVE_WAR_INDEXByIndex(int sceneId) {
		return PVE_WAR_LEVEL_BASE + sceneId;
	}

	public static int GetPVP_WAR_INDEXByIndex(int sceneId) {
		return PVP_WAR_LEVEL_BASE + sceneId;
	}

	/// <summary>
	/// Fills {0} of a per-user key with the player's login id, e.g. "uid-{0}.help_show_city".
	/// </summary>
	public static string GetPrefKey(string format) {
		return string.Format(format, ScopeHolder.attr["req_auth_key"]);
	}

	public static int GetDeviceType() {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return DeviceType.IOS;
		}
		return DeviceType.ANDROID;
	}

	/// <summary>Device and build facts sent with the gate and account logins.</summary>
	public static UJObject GetClientInfo() {
		UJObject info = UJObject.NewInstance();
		info.PutUtfString("os", SystemInfo.operatingSystem);
		info.PutUtfString("model", SystemInfo.deviceModel);
		info.PutUtfString("udid", SystemInfo.deviceUniqueIdentifier);
		info.PutInt("device", GetDeviceType());
		info.PutInt("sw", Screen.width);
		info.PutInt("sh", Screen.height);
		return info;
	}

	public static string MD5Hex(string text) {
		using (MD5 md5 = MD5.Create()) {
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
			StringBuilder sb = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash) {
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}

	public static long currentTimeMillis() {
		return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
	}

	/// <summary>
	/// left = endTime - server now, in seconds; true while endTime is still ahead.
	/// </summary>
	public static bool QuickJudgeTimeState(long endTime, out long left) {
		left = endTime - UserManager.GetCurTime();
		return left > 0;
	}

	/// <summary>Seconds from server now to time; negative once it has passed.</summary>
	public static long GetCompareTime(long time) {
		return time - UserManager.GetCurTime();
	}

	/// <summary>Pushes a server end time later by the given seconds, so a countdown ends after the server's.</summary>
	public static void MakeUpTime(ref long time, int seconds) {
		time += seconds;
	}

	/// <summary>Moves index by step within count items, wrapping round at either end when loop is set.</summary>
	public static int MoveSelectIndex(int index, int step, int count, bool loop) {
		if (count <= 0) return 0;
		int next = index + step;
		if (loop) {
			return ((next % count) + count) % count;
		}
		return Mathf.Clamp(next, 0, count - 1);
	}

	public static int GetRandomInt(int min, int max) {
		return UnityEngine.Random.Range(min, max);
	}

	public static bool GetRandomBoolean() {
		return UnityEngine.Random.Range(0, 2) == 0;
	}

	/// <summary>Lower-left pixel of a cell in the 64 px icon sheet.</summary>
	public static Vector2 GetUVByIndex(int index) {
		return new Vector2((index % ICON_COLUMNS) * ICON_SIZE, (index / ICON_COLUMNS + 1) * ICON_SIZE);
	}

	public static Vector2 GetResUVByResPrototype(int resPrototype) {
		return GetUVByIndex(resIcon[resPrototype]);
	}

	public static Vector2 GetArmyIconByPrototype(int prototypeId) {
		return GetUVByIndex(armyRel[prototypeId]);
	}

	/// <summary>Lower-left pixel of an army portrait in the 90 px sheet; prototype ids start at 1.</summary>
	public static Vector2 GetUVByArmyPrototypeId(int prototypeId) {
		int index = prototypeId - 1;
		return new Vector2((index % ARMY_PIC_COLUMNS) * ARMY_PIC_SIZE, (index / ARMY_PIC_COLUMNS + 1) * ARMY_PIC_SIZE);
	}

	/// <summary>Lower-left pixel of one of the 8 frames of the wait icon strip.</summary>
	public static Vector2 GetWaitUVByIndex(int index) {
		return new Vector2(index * WAIT_SIZE, WAIT_SIZE);
	}

	public static void FindMainCameraAndModifyCullingMask(int mask) {
		Camera.main.cullingMask = mask;
	}

	/// <summary>Removes every child of parent; destroy also destroys them, otherwise they are only detached.</summary>
	public static void Clear(Transform parent, bool destroy) {
		List<Transform> children = new List<Transform>();
		foreach (Transform child in parent) {
			children.Add(child);
		}
		foreach (Transform child in children) {
			child.parent = null;
			if (destroy) {
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
	}

	/// <summary>Puts child under parent at the parent's origin, unrotated and unscaled.</summary>
	public static void AsChild(this Transform child, Transform parent) {
		child.parent = parent;
		child.localPosition = Vector3.zero;
		child.localRotation = Quaternion.identity;
		child.localScale = Vector3.one;
	}

	/// <summary>Puts child under parent keeping the child's own local position, rotation and scale.</summary>
	public static void AppendTransformToTransform(Transform child, Transform parent) {
		Vector3 position = child.localPosition;
		Quaternion rotation = child.localRotation;
		Vector3 scale = child.localScale;
		child.parent = parent;
		child.localPosition = position;
		child.localRotation = rotation;
		child.localScale = scale;
	}

	public static Vector3 CloneVector3(Vector3 v) {
		return new Vector3(v.x, v.y, v.z);
	}

	/// <summary>Parses "x,y,z" into a point.</summary>
	public static Vector3 ParsePoint(string text) {
		string[] parts = text.Split(',');
		return new Vector3(Convert.ToSingle(parts[0]), Convert.ToSingle(parts[1]), Convert.ToSingle(parts[2]));
	}

	/// <summary>Keys prefabs by the number in their names, e.g. a prefab named "3" under 3.</summary>
	public static Dictionary<int, GameObject> ConvertMap(GameObject[] prefabs) {
		Dictionary<int, GameObject> map = new Dictionary<int, GameObject>();
		foreach (GameObject prefab in prefabs) {
			map[int.Parse(prefab.name)] = prefab;
		}
		return map;
	}

	/// <summary>
	/// Reads "key=value" lines (properties form) into props, both sides trimmed; lines without '='
	/// and lines starting with '#' are skipped. A repeated key keeps its first value.
	/// </summary>
	public static void ReadDictionary(string text, Dictionary<string, string> props) {
		string[] lines = text.Split('\n');
		foreach (string line in lines) {
			if (line.TrimStart().StartsWith("#")) continue;
			int index = line.IndexOf('=');
			if (index == -1) continue;
			string key = line.Substring(0, index).Trim();
			string value = line.Substring(index + 1).Trim().Replace("\\n", "\n");
			try {
				props.Add(key, value);
			} catch (ArgumentException ex) {
				Debug.LogWarning("key : " + key + " ex : " + ex.ToString());
			}
		}
	}

	/// <summary>"a=1&amp;b=2" to a dictionary, values unescaped.</summary>
	public static Dictionary<string, string> Str2Dic(string text) {
		Dictionary<string, string> dict = new Dictionary<string, string>();
		foreach (string pair in text.Split('&')) {
			int index = pair.IndexOf('=');
			if (index == -1) continue;
			dict[pair.Substring(0, index)] = Uri.UnescapeDataString(pair.Substring(index + 1));
		}
		return dict;
	}

	/// <summary>A dictionary to "a=1&amp;b=2", values escaped.</summary>
	public static string Dic2QueryStr(Dictionary<string, object> dict) {
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, object> entry in dict) {
			if (sb.Length > 0) sb.Append('&');
			sb.Append(entry.Key).Append('=').Append(Uri.EscapeDataString(Convert.ToString(entry.Value)));
		}
		return sb.ToString();
	}
}
