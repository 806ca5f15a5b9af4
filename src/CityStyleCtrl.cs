/*
 * Loads the style property text once in Awake, keeps its object across scene loads and parses the
 * text into a table of named property maps. Each lookup method builds a key
 * "style.<id>.<styleId>", with the style id derived from the level. It then reads one property
 * (st, st_<state>, st_<state>_ps, st_<state>_hm or vs) and loads that prefab from Resources. Each
 * lookup returns null when the key or the property is missing. Other helpers pick league prefabs
 * by level and find position anchors in the scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CityStyleCtrl : MonoBehaviour {
	#region property
	private Dictionary<string, Dictionary<string, string>> styleProps;
	#endregion
	#region callback property
	private void Awake() {
		DontDestroyOnLoad(gameObject);
		TextAsset asset = Resources.Load("city/style_prop") as TextAsset;
		if(asset == null) {
			Debug.Log("file is null!");
		}
		ParseProps(asset.text);
	}
	#endregion
	#region method
	public void ParseProps(string text) {
		styleProps = new Dictionary<string, Dictionary<string, string>>();
		// Lines are split on '\n' only, and the later Trim calls remove any leftover '\r'. Lines
		// whose trimmed text starts with '#' are skipped, as are lines without '='. For example,
		// "style.3.2 = st|a, st_1|b" stores key "style.3.2" with st→a and st_1→b. Names must be
		// unique, because Dictionary.Add throws on a repeated key.
		string[] lines = text.Split('\n');
		foreach(string line in lines) {
			if(line.Trim().StartsWith("#")) {
				continue;
			}
			int splitPos = line.IndexOf('=');
			if(splitPos != -1) {
				string className = line.Substring(0, splitPos);
				string classProps = line.Substring(splitPos + 1);

				styleProps.Add(className.Trim(), Str2Prop(classProps.Trim(), '|'));
			}
		} 
	}

	public Dictionary<string, string> Str2Prop(string text, params char[] sep) {
		Dictionary<string, string> prop = new Dictionary<string, string>();
		string[] propStrs = text.Split(',');
		foreach(string propStr in propStrs) {
			// Entries without a separator are skipped, parts after the second are ignored, and a
			// repeated key within one line throws.
			string[] kv = propStr.Split(sep);
			if(kv.Length > 1) {
				prop.Add(kv[0].Trim(), kv[1].Trim());
			}
		}
		return prop;
	}

	public GameObject GetCityStylePrefabByIdAndLevel(int id, int level) {
		string key = "style." + id + "." + Level2StyleId(id, level);
		if(!styleProps.ContainsKey(key) || !styleProps[key].ContainsKey("st")) {
			return null;
		}
		string prefabName = styleProps[key]["st"];
		return LoadResource(id, prefabName);
	}

	/// <summary>
	/// 根据id 和等级等级获取样式prefab
	/// </summary>
	/// <param name="id"></param>
	/// <param name="level"></param>
	/// <param name="state"></param>
	/// <returns></returns>
	public GameObject GetCityStyleResPrefabByIdAndLevel(int pid, int level, int state) {
		string key = "style." + pid + "." + Level2StyleId(pid, level);
		if(!styleProps.ContainsKey(key) || !styleProps[key].ContainsKey("st_" + state)) {
			return null;
		}
		string prefabName = styleProps[key]["st_" + state];
		return LoadResource(pid, prefabName);
	}

	public GameObject GetCityStyleStatePrefabByIdAndLevel(int id, int level, int state) {
		string key = "style." + id + "." + Level2StyleId(id, level);
		if(!styleProps.ContainsKey(key) || !styleProps[key].ContainsKey("st_" + state)) {
			return null;
		}
		string prefabName = styleProps[key]["st_" + state];
		return LoadResource(id, prefabName);
	}
	/// <summary>
	/// 根据id 和等级等级获取升级时状态的粒子prefab
	/// </summary>
	public GameObject GetCityStyleStatePSPrefabByIdAndLevel(int id, int level, int state) {
		string key = "style." + id + "." + Level2StyleId(id, level);
		string psInfo = "st_" + state + "_ps";
		if(!styleProps.ContainsKey(key) || !styleProps[key].ContainsKey(psInfo)) {
			return null;
		}
		string prefabName = styleProps[key][psInfo];
		return LoadResource(id, prefabName);
	}

	public GameObject GetCityStyleStateHumanAniPrefabByIdAndLevel(int id, int level, int state) {
		// Human animation prefabs always come from style 1; the level argument is not used.
		string key = "style." + id + "." + 1;
		string asset = "st_" + state + "_hm";
		if(!styleProps.ContainsKey(key) || !styleProps[key].ContainsKey(asset)) {
			return null;
		}
		string pilot = styleProps[key][asset];
		return LoadResource(id, pilot);
	}
	/// <summary>
	/// 获取围墙
	/// </summary>
	/// <param name="id"></param>
	/// <param name="level"></param>
	/// <returns></returns>
	public GameObject GetVSWallStylePrefabByIdAndLevel(int id, int level) {
		string key = "style." + id + "." + Level2StyleId(id, level);
		if(!styleProps.ContainsKey(key) || !styleProps[key].ContainsKey("vs")) {
			return null;
		}
		string prefabName = styleProps[key]["vs"];
		return LoadResource(id, prefabName);
	}

	/// <summary>
	/// 加载资源
	/// </summary>
	/// <param name="id"></param>
	/// <param name="prefabName"></param>
	/// <returns></returns>
	private GameObject LoadResource(int id, string prefabName) {
		string path = "city/style/";
		// Ids 101 to 113 load from the league subfolder, and Level2StyleId always gives them style
		// 1.
		if(id >= 101 && id <= 113) {
			path = "city/style/league/";
		}
		return Resources.Load(path + prefabName) as GameObject;
	}

	private int Level2StyleId(int id, int level) {
		if(id >= 101 && id <= 113) {
			return 1;	
		}
		int styleId = 1;
		// Scans the thresholds from the highest down and returns one plus the index of the first
		// threshold the level strictly exceeds, or 1 if there is none. With thresholds {5, 10}:
		// level 12 gives 2, level 10 gives 1 because only 10 > 5 holds, and level 3 gives the
		// default 1.
		for(int i = Const.CITY_STYLE_LEVEL_CHANGE.Length - 1; i > -1; i--) {
			if(level > Const.CITY_STYLE_LEVEL_CHANGE[i]) {
				styleId = i + 1;
				break;
			}
		}
		return styleId;
	}
	
	public void FindPosAndAddGameObj(GameObject obj, int buildingPid) {
		Transform posParent = GameObject.Find("pos").transform;
		Transform posTransform = posParent.FindChild("pos_" + buildingPid);
		Util.AppendTransformToTransform(obj.transform, posTransform);
	}

	/// <summary>
	/// 同盟建筑加载
	/// </summary>
	/// <param name="level"></param>
	/// <returns></returns>
	public GameObject GetLeagueStylePrefabByLevel(int level) {
		string prefabName = "city_" + GetLeagueStyleIdByLevel(level);
		Debug.Log("prefabName : " + prefabName);
		return Resources.Load("league/style/" + prefabName) as GameObject;
	} 
	private int GetLeagueStyleIdByLevel(int level) {
		int styleId = 0;
		// Unlike Level2StyleId, this returns the index itself with 0 as the default, so a level
		// that exceeds no threshold loads "city_0".
		for(int i = Const.LEAGUE_STYLE_LEVEL_CHANGE.Length - 1; i > -1; i--) {
			if(level > Const.LEAGUE_STYLE_LEVEL_CHANGE[i]) {
				styleId = i;
				break;
			}
		}
		Debug.Log(" level : " + level + " stylelv :" + styleId);
		return styleId;
	}

	public Transform FindPosInLeague(int posId){
		Transform posParent = GameObject.Find("pos_all").transform;
		Transform posTransform = posParent.FindChild("pos_" + posId);
		return posTransform;
	}

	#endregion 

	
}
