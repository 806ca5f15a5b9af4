/*
 * Spawns one instance of each non-null people prefab on Start. When the city camera completes with
 * Boolean true, or building 1 goes from upgrade to normal, it picks one or two of them to show and
 * passes each one its own args through Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class CityTalkManagerCtrl : MonoBehaviour {
	public GameObject[] allPeoplePrefab;
	public int minDelayTime = 10;
	public int maxDelayTime = 40;
	private List<CityPeopleMoveCtrl> allPeopleCtrls;
	private CityManager cityManager;

	public static CityTalkManagerCtrl Instance () {
		return ResourceLoader.Instance.GetObjectOf<CityTalkManagerCtrl>();
	}
	//------
	void Awake () {
		
	}
	
	
	void Start () {
		//---
		cityManager = FindObjectOfType(typeof(CityManager)) as CityManager;
		allPeopleCtrls = new List<CityPeopleMoveCtrl>();
		for(int i = 0; i < allPeoplePrefab.Length; i++) {
			if(allPeoplePrefab[i] != null) {
				GameObject peopleObj = Instantiate(allPeoplePrefab[i]) as GameObject;
				allPeopleCtrls.Add(peopleObj.GetComponent<CityPeopleMoveCtrl>());
			}
		}
		
		
		cityManager.OnCityCameraComplete += OnCityManagerCameraCompleteFunction;
		
		cityManager.OnBuildingStateUp += OnBuildingCompleteFunction;
	}
	
	//-------
	private void OnCityManagerCameraCompleteFunction (object sender, ChangeUIEventArgs args) {
		if(args.Boolean) {
			DoPeopleSayLogic();
		}
	}
	
	private void OnBuildingCompleteFunction (CityBuilding other, CityBuilding last) {
		int pId = other.PrototypeId;
		switch(pId) {
		case 1:
			if(other.State == Const.FUNCTION_BUILDING_NORMAL_STATE 
				&& last.State == Const.FUNCTION_BUILDING_UPGRADE_STATE) {
				DoPeopleSayLogic();
			}
			break;
		}
	}
	
	//-------------
	public void DoPeopleSayLogic () {
		int size = allPeopleCtrls.Count;
		if(size == 0) return;
		// Left logic, or fewer than two people, shows one person; otherwise two distinct indices
		// are drawn, and the second draw repeats until it differs from the first.
		int pickPirorState = Util.GetRandomBoolean() ? Const.LEFT_PEOPEL_PHRASE_LOGIC : Const.RIGHT_PEOPEL_PHRASE_LOGIC;
		bool[] visibles = new bool[size];
		if(pickPirorState == Const.LEFT_PEOPEL_PHRASE_LOGIC || size < 2) {
			visibles[Util.GetRandomInt(0, size)] = true;
			
		}else {
			
			int sp1 = Util.GetRandomInt(0, size);
			int sp2 = -1;
			do {
				sp2 = Util.GetRandomInt(0, size);	
			}while(sp1 == sp2);
			visibles[sp1] = visibles[sp2] = true;
		}

		for(int i = 0; i < visibles.Length; i++) {
			// Hidden people get a delay from Util.GetRandomInt(minDelayTime, maxDelayTime) in Id;
			// visible ones keep the default Id 0.
			ChangeUIEventArgs earg = new ChangeUIEventArgs();
			earg.Attachment = new Dictionary<string, object>();
			earg.Boolean = visibles[i];
			if(!visibles[i]) {
				earg.Id = Util.GetRandomInt(minDelayTime, maxDelayTime);
			}
			// visibles has one entry per controller, so index i matches allPeopleCtrls[i].
			allPeopleCtrls[i].Init(this, earg);
		}
	}
}
