/*
 * Loads the language-specific city talk JSON from Resources on Awake and answers lookups on it.
 * GetTalkList finds a person by id, picks their dialogue entry for a level, and packs the lines,
 * name and avatar into a ChangeUIEventArgs. Instance searches the scene on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;


public class CityTalkDataHolder : MonoBehaviour {
	private JsonData rootObj;
	
	public static CityTalkDataHolder Instance() {
		return FindObjectOfType(typeof(CityTalkDataHolder)) as CityTalkDataHolder;
	}
	//------
	void Awake() {
		// Needs a lang entry in ScopeHolder.globalAttr; the asset path is city/talk_data_ followed
		// by that value.
		string lang = ScopeHolder.globalAttr["lang"];
		TextAsset jsonAsset = Resources.Load("city/talk_data_" + lang) as TextAsset;
		if(jsonAsset == null) {
			Debug.LogError("file is null!");
		}
		rootObj = JsonMapper.ToObject(jsonAsset.text);
	}
	
	void OnDestroy () {
		rootObj = null;
	}
	
	//-----------------
	public JsonData FindPeople(int peopleId) {
		JsonData peopleData = rootObj["people"];
		// Returns the first entry whose id matches; entries without an id are skipped, and null
		// means no match.
		for(int i = 0; i < peopleData.Count; i++) {
			JsonData people = peopleData[i];

			if(!people.ContainsKey("id")) continue;
			int pId = (int)people["id"];
			if(pId != peopleId) continue;
			
			return people;
		}
		return null;
	}
	
	public string GetPeopleName(JsonData people) {
		string result = null;
		if(people.ContainsKey("name")) {
			result = (string)people["name"];
		}else {
			result = string.Empty;
		}
		return result;
	}
	
	/// <summary>
	/// Returns 0 when the person has no avata key.
	/// </summary>
	public int GetPeopleAvatar(JsonData people) {
		if(!people.ContainsKey("avata"))
			return 0;
		return (int)people["avata"];
	}
	
	public int FindTalkLevelUJObjectIndex(JsonData people, int targetLv) {
		JsonData dialogueData = people["dialogue"];
		for(int i = 0, size = dialogueData.Count; i < size; i++) {
			JsonData dialogue = dialogueData[i];
			
			if(!dialogue.ContainsKey("lv")) continue;
			int lvValue = (int)dialogue["lv"];
			if(targetLv != lvValue) continue;
			
			return i;
		}
		
		return -1;
	}
	
	public List<string> FindTalkWithLevel(JsonData people, int level) {
		int index = FindTalkLevelUJObjectIndex(people, level);
		if(index == -1) {
			return null;
		}
		
		JsonData dialogueData = people["dialogue"];
		JsonData indexData = dialogueData[index];
		JsonData reffData = indexData["data"];
		if(reffData == null) return null;
		
		List<string> listResult = new List<string>();
		for(int i = 0; i < reffData.Count; i++) {
			// Each line is an object with its text under x; for example, data [{x:a},{x:b}] gives
			// [a, b].
			listResult.Add((string)(reffData[i]["x"]));
		}
		
		return listResult;
	}
	
	public ChangeUIEventArgs GetTalkList(int level, int peopleId) {
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		JsonData people = FindPeople(peopleId);
		if(people == null)
			return null;
		List<string> strList = FindTalkWithLevel(people, level);
		if(strList == null)
			return null;
		
		//result
		args.Data = strList;
		args.Name = GetPeopleName(people);
		// The avatar number travels in Id and the person's name in Name.
		args.Id = GetPeopleAvatar(people);
		
		return args;
	}
}
