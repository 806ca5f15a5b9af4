/*
 * Builds the campaign map scene from a server reply. Start registers for responses and sends
 * request 900 in normal mode, and the hard and normal entry points set the static PVEType before
 * resending it. The reply fills the chapter and gate lists, and Init turns them into city, flag,
 * name and score bar objects under each pos_ marker. CameraFocus then flies the camera to the
 * current gate, reveals the labels and restores the toolbar. The task gate chosen in PVETaskCtrl
 * reaches Init through ScopeHolder.attr.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelveLix.Data;
using SelveLix;

public class PVEMapManager : MonoBehaviour {
	
	public GameObject gateNamePrefab;
	
	public GameObject gateCityPrefab;
	
	public GameObject gateFlagPrefab;
	
	public GameObject lockFlagPrefab;
	
	public GameObject gateScoreBarPrefab;
	
	public Camera camera;
	
	public Camera uiCamera;
	
	public Texture2D lockPic;
	private NetClient client;
	
	private PVEGate openGate;
	
	private GateCtrl pveTaskGateCtrl;
	
	private PVEChapterCtrl chaptCtrl;

	/// <summary>
	/// Difficulty sent as hardlevel, 0 for normal and 1 for hard. Because it is static, it also
	/// decides which toolbar buttons CameraFocus shows.
	/// </summary>
	public static int PVEType = 0;
	
	private Vector3 camDestPos;
	
	private GateCtrl taskGateCtrl;
	
	private List<PVEChapter> gateGroupList = new List<PVEChapter>();
		
	private List<PVEGate> gateList = new List<PVEGate>();
	
	// Use this for initialization
	void Start () {
		Instantiate(Resources.Load("prefab/pvemap loader"));

		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
		chaptCtrl = (PVEChapterCtrl)Object.FindObjectOfType(typeof(PVEChapterCtrl));

		// Entering the scene always starts in normal mode, resetting any hard mode left in the
		// static field.
		PVEType = 0;
		LoadPVEMap(-1, UserManager.Instance.playerInfo.CityId);
	}
	
	/// <summary>
	/// Every caller here passes -1 for chapt; the reply arrives in OnResponse under command 900.
	/// </summary>
	public void LoadPVEMap(int cateId, long cid) {
		UJObject param = UJObject.NewInstance();
		param.PutInt("chapt", cateId);
		param.PutLong("cid", cid);
		param.PutInt("hardlevel", PVEMapManager.PVEType);
		client.SendRequest(900, param, false);
	}
	
	public void LoadPVEcommon(){
		PVEType = 0;
		LoadPVEMap(-1, UserManager.Instance.playerInfo.CityId);
	}

	public void LoadPVEHardMode(){
		PVEType = 1;
		LoadPVEMap(-1, UserManager.Instance.playerInfo.CityId);
	}
	
	/// <summary>
	/// Set after the first Init, so later map loads, such as mode switches, also reset the pinch
	/// camera position.
	/// </summary>
	private bool inited;
	
	private void Init() {
		if (inited) {
			var cam = (PinchCamera)Object.FindObjectOfType(typeof(PinchCamera));
			cam.resetPostitoin();
		}
		inited = true;
		// Clears objects spawned by an earlier load, two levels below pos_all, so rebuilding does
		// not duplicate them.
		var all = GameObject.Find("pos_all");
		foreach (Transform a in all.transform) {
			foreach (Transform child in a) {
				Destroy(child.gameObject);
			}
		}
		
		// Task id stored by PVETaskCtrl.OnPressOk. It is removed once read, so only the first map
		// load after accepting a task opens that gate.
		long acceptTask = -1;
		string key = "pvetask.accept.id";
		if (ScopeHolder.attr.ContainsKey(key)) {
			acceptTask = (long)ScopeHolder.attr[key];
			ScopeHolder.attr.Remove(key);
		}
		
		for (int i=0; i<gateList.Count; i++) {
			var ctrl = CreateGateInfo(gateList[i]);
			if (ctrl != null && ctrl.Gate.Id == acceptTask) {
				taskGateCtrl = ctrl;
			}
		}
		
		// Every up marker is hidden first; the loop below then shows the marker of the gate before
		// each open gate other than the first.
		var uppers = GameObject.Find("up_all");
		foreach(Transform up in uppers.transform){
			var upper = up.FindChild("up");
			upper.renderer.enabled = false;
		}
		
		for (int i=0; i<gateList.Count; i++) {
			var cur = gateList[i];
			if (cur.State == PVEGate.OPEN && i > 0) {
				var up = GameObject.Find("up_all/" + gateList[i-1].MapIndex + "/up");
				up.renderer.enabled = true;
			}
		}
		
		
		StartCoroutine(CameraFocus());
	}
	
	IEnumerator CameraFocus() {
		// Picks the first open gate; failing that, the last occupied gate; and failing both, the
		// first gate in the list.
		PVEGate gate = null;
		foreach (var gt in gateList) {
			if (gt.State == PVEGate.OCCUPIED) {
				gate = gt;
			} else if (gt.State == PVEGate.OPEN) {
				gate = gt;
				break;
			}
		}
                
        if (gate == null && gateList.Count != 0) {
            gate = gateList[0];
        }

		// One camera segment covers ten map indexes. MapIndex 23 gives 2 and then index 3;
		// MapIndex 20 gives 2, drops to 1, and then gives index 2. With no gates, index stays 1.
		int index = 1;
		if (gate != null) {
			int remain = gate.MapIndex / 10;
			int div = gate.MapIndex % 10;
			if (div == 0) {
				remain--;
			}
			index = remain + 1;
		}
		
		Debug.Log("//index" + index + "/" + (gate != null ? gate.MapIndex.ToString() : "none"));
		
		// Hides clouds 1 through index, uncovering every segment up to the current one.
		for (int i=1; i<=index; i++) {
			GameObject clould =  GameObject.Find ("yun_pvemap2/" + i);
			if(clould != null){	
				clould.SetActiveRecursively(false);
			}
		}
		
		var toolbarCtrl = (PVEToolbarCtrl)Object.FindObjectOfType(typeof(PVEToolbarCtrl));
		toolbarCtrl.HidePanel();
		// Input stays locked until the fly animation and the label reveal finish at the end of
		// this coroutine.
		UIManager.instance.LockInput();
		string aniName = "camera_" + index;
		var flyAni = camera.GetComponent<Animation>();
		flyAni.Play(aniName);
		
		yield return new WaitForSeconds(0.001f);
		
		LevelLoadCtrl.Instance.HidePanel();
		ResourceLoader.Instance.GetObjectOf<ExpPanelCtrl>();
		yield return new WaitForSeconds(flyAni[aniName].length);
		
		
		// CreateGateInfo created the labels hidden and the score bars at zero scale; they are
		// revealed only after the camera arrives.
		foreach (var gt in gateList) {
			GameObject obj = GameObject.Find("pos_" + gt.MapIndex);
			if (obj == null) {
				continue;
			}
			Transform t0 = obj.transform.FindChild("name-" + gt.MapIndex);
			if (t0 != null) {
				t0.renderer.enabled = true;
			}
			
			Transform t1 = obj.transform.FindChild("ProgressBar-" + gt.MapIndex);
			if (t1 != null) {
				t1.transform.localScale = Vector3.one;
			}
		}
			
		var pinchCtrl = (PinchCamera)Object.FindObjectOfType(typeof(PinchCamera));
		pinchCtrl.Init();
		
		if (taskGateCtrl != null) {
			taskGateCtrl.OnPressGate(null);
		}
		
		// The toolbar comes back unless the player stands at an open first gate in normal mode. In
		// hard mode it always comes back, with the normal-mode button in place of the hard-mode
		// one.
		if (gate == null || gate.MapIndex != 1 || (gate.MapIndex==1 && gate.State == PVEGate.OCCUPIED || PVEType == 1)) {
			if(PVEType == 1){
				toolbarCtrl.HideHardModelbtn(true);
			}else{
				toolbarCtrl.HideHardModelbtn(false);
			}
			
			toolbarCtrl.ShowPanel();
		}

		UIManager.instance.UnlockInput();
	}
	
	private void OnPressIntroOk(IUIObject obj) {
		var ctrl = (UIButton)obj;
		var gate = (PVEGate)ctrl.Data;
		var introCtrl = (GateIntroCtrl)ResourceLoader.Instance.GetObjectOf<GateIntroCtrl>();
		introCtrl.HidePanel();
		
		var expPanelCtrl = ResourceLoader.Instance.GetObjectOf<ExpPanelCtrl>();
		var args = ExpPanelCtrl.CreateArgs(1, gate.Id, -1);
		expPanelCtrl.OpenSelf(this, args);
	}
	
	/// <summary>
	/// Returns null for a missing pos_ marker or for a locked gate; a locked gate only gets the
	/// lock texture on its city_ object.
	/// </summary>
	private GateCtrl CreateGateInfo(PVEGate gate) {
		var cell = GameObject.Find("pos_" + gate.MapIndex);
		if(cell == null){
			return null;
		}
		if (gate.State == PVEGate.LOCK) {
			var citySign = GameObject.Find("city_" + gate.MapIndex);
			citySign.renderer.material.mainTexture = lockPic;
			return null;
		}
		GateCtrl gateCtrl = null;
		Vector3 offY = new Vector3();
		if (gate.State == PVEGate.OPEN) {
			var cityObj = Instantiate(gateCityPrefab) as GameObject;
			cityObj.transform.parent = cell.transform;
			cityObj.transform.localPosition = Vector3.zero;
			gateCtrl = cityObj.GetComponent<GateCtrl>();
			gateCtrl.UpdateGateInfo(gate);
			offY = new Vector3(0, -1.5f, 0);
		} else if (gate.State == PVEGate.OCCUPIED) {
			var flagObj = Instantiate(gateFlagPrefab) as GameObject;
			flagObj.transform.parent = cell.transform;
			flagObj.transform.localPosition = Vector3.zero;
			gateCtrl = flagObj.GetComponent<GateCtrl>();
			gateCtrl.UpdateGateInfo(gate);
			offY = new Vector3(0, -0.5f, 0);
		}
		
		// The score bar sits 2.25 below the label offset, which for a flag's -0.5 gives -2.75, and
		// it starts at zero scale.
		if (gate.State == PVEGate.OCCUPIED) {
			var scoreBarObj = Instantiate(gateScoreBarPrefab) as GameObject;
			scoreBarObj.transform.parent = cell.transform;
			var bar = scoreBarObj.transform.GetChild(0);
			var proBar = bar.GetComponent<UIProgressBar>();
			proBar.Value = (float)gate.GetScoreShowLevel();
			
			var tmpOffY = Util.CloneVector3(offY);
			tmpOffY.y += -2.25f;
			scoreBarObj.GetComponent<BillboardCtrl>().Init(cell.transform, tmpOffY);
			scoreBarObj.name = "ProgressBar-" + gate.MapIndex;
			scoreBarObj.transform.localScale = Vector3.zero;
		}
		
		if (gate.State == PVEGate.OCCUPIED || gate.State == PVEGate.OPEN) {
			var nameObj = Instantiate(gateNamePrefab) as GameObject;
			nameObj.transform.parent = cell.transform;
			nameObj.GetComponent<SpriteText>().Text = gate.Name;
			nameObj.GetComponent<BillboardCtrl>().Init(cell.transform, offY);
			nameObj.name = "name-" + gate.MapIndex;
			nameObj.renderer.enabled = false;
		}
		
		if (gate.MapIndex == 1 && gate.State == PVEGate.OPEN) {
			var effect = GameObject.Find("tx_guild").transform.Find("tx_up");
			if (effect != null) {
				effect.gameObject.SetActiveRecursively(true);
			}
		}
		return gateCtrl;
	}

	private void OnResponse(int cmd, UJObject param) {
		if (param == null) {
			TipBoxCtrl.Instance.Show("Response Error. Class PVEMapManager.cmd:" + cmd);
			return;
		}
		
		switch (cmd) {
        case 900:
			LoadPVEMap_Itnl(param);
			break;
		}
	}
	
	/// <summary>
	/// A state other than 1 shows the server message and leaves the previous lists and map
	/// untouched.
	/// </summary>
	private void LoadPVEMap_Itnl(UJObject param) {
		int state = param.GetInt("state");
		if(state != 1){
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		// Both lists are rebuilt from scratch, and chaptCtrl gets the chapters before Init builds
		// the gates.
		gateList.Clear();
		gateGroupList.Clear();
		UJArray arr = param.GetUJArray("chapter");
		if (arr != null && arr.Size() > 0) {
			int len = arr.Size();
			for (int i=0; i<len; i++) {
				UJObject obj = arr.GetUJObject(i);
				PVEChapter chapt = new PVEChapter();
				chapt.LoadFromUJObject(obj);
				gateGroupList.Add(chapt);
			}
		}
		UJArray arr1 = param.GetUJArray("data");
		if (arr1 != null && arr1.Size() > 0) {
			int len = arr1.Size();
			for (int i=0; i<len; i++) {
				UJObject obj = arr1.GetUJObject(i);
				PVEGate gate = new PVEGate();
				gate.LoadFromUJObject(obj);
				gateList.Add(gate);
			}
		}
		chaptCtrl.Init(gateGroupList);
		Init();
	}
}
