/*
 * When the city camera reports completion with a true Boolean, places one billboard name label for
 * each allName entry. Label i is anchored to child "pos_" + transformPid[i] of the scene object
 * "pos" and offset by allDelta[i]. For that reason transformPid and allDelta need at least as many
 * entries as allName.
 */
using UnityEngine;
using System;

public class CityResGroupFunNameCtrl : MonoBehaviour {
	#region property
	public GameObject funNamePrefab;
	public Vector3[] allDelta;
	public string[] allName;
	private GameObject[] funNamePanels;
	public int[] transformPid;
	#endregion
	#region callback Method
	private void Awake() {
		CityManager manager = CityManager.Instance;
		manager.OnCityCameraComplete += OnCityManagerCityCameraComplete;
	}

	private void OnCityManagerCityCameraComplete(object sender, ChangeUIEventArgs args) {
		if(args.Boolean) {
			funNamePanels = new GameObject[allName.Length];
			CityStyleCtrl csCtrl = FindObjectOfType(typeof(CityStyleCtrl)) as CityStyleCtrl;
			Transform posParent = GameObject.Find("pos").transform;
			for(int i = 0; i < allName.Length; i++) {
				//add naem panel
				Transform posTransform = posParent.FindChild("pos_" + transformPid[i]);
				funNamePanels[i] = CreateFunNamePanel(allName[i], posTransform, allDelta[i]);
			}
		}
	}

	private void Start() {
	
	}


	#endregion
	#region method
	private GameObject CreateFunNamePanel(string funName, Transform tran, Vector3 delta) {
		GameObject obj = Instantiate(funNamePrefab) as GameObject;
		// The label text and the object name use the localized string for the key, not the key
		// itself.
		string propName = I18NManager.Instance.GetProp(funName);
		obj.name = "city_res_group-" + propName;
		BillboardCtrl bbCtrl = obj.GetComponent<BillboardCtrl>();
		SpriteText st = obj.GetComponentInChildren<SpriteText>();
		st.Text = propName;
		bbCtrl.Init(tran, delta);
		return obj;
	}
	#endregion
}
