/*
 * Drives the league map scene. It asks the shared NetClient for the league's city list and the
 * current league's details, builds scene objects and tap targets for each city, and keeps both up
 * to date on a timer. Start registers OnResponse and OnHttpEnd and sends the first map request.
 * OnResponse routes each reply by command to LoadEnterLeague, LoadCurLeagueDetail or
 * LoadLeagueMemberDetail. LoadEnterLeague refills the city maps, then InitLeagueStyle rebuilds the
 * map and sets IsUpdate, which lets Update start polling. Each poll sets a syncing flag that only
 * OnHttpEnd clears, so Update starts no new poll of either kind until the previous one's close
 * notification arrives.
 */
using System.Collections.Generic;
using System.Collections;
using SelveLix.Data;
using SelveLix;
using UnityEngine;
using System;

public class LeagueMapManager : AbstractBehaviourScript {
	// Load League Cities Information.
	private const int CMD_LOAD_LEAGUE_MAP = 1706;
	// Load Current League Info.
	private const int CMD_LOAD_LEAGUE_CITY_DETAIL = 1702;
	// Load League Member Information.
	private const int CMD_LEAGUE_MEMBER_DETAIL = 704;

	/// <summary>
	/// GetCurrentUserLeagueState returns these values, and InitLeagueStyle switches on them to pick
	/// which toolbar panels are shown.
	/// </summary>
	public const int CITY_LEAGUE_STATE_IN_MY_LEAGUE = 1;
	
	public const int CITY_LEAGUE_STATE_NO_LEAGUE = 2;
	
	public const int CITY_LEAGUE_STATE_NOT_MY_LEAGUE = 3;

	public Camera camera;

    public Camera uiCamera;

	private NetClient client;

	private Vector3 camDestPos;

	private LeagueData currentLeague;

	private int selfPosNum;

	public GameObject gameCityPrefab;

	public GameObject pointerPrefab;

	public GameObject battleWarningDataHolderPrefab;

	/// <summary>
	/// Keyed by city id. LoadEnterLeague clears and refills it together with cityLocationMap, so
	/// the two always hold the same cities.
	/// </summary>
	public Dictionary<long, LeagueCity> cityMap = new Dictionary<long, LeagueCity>();

    /// <summary>
    /// Keyed by LocationPos, which is 1-based: AddCityCollider looks up i + 1 for scene slot pos_i.
    /// </summary>
    private Dictionary<int, LeagueCity> cityLocationMap = new Dictionary<int, LeagueCity>();

    private int initStep = 0;

    private bool isSelfLeague = false;
	
	public bool IsSelfLeague {
		get { return isSelfLeague; }
	}
	
	public LeagueData CurrentLeague {
		get { return currentLeague; }
	}
	
	// Event
	
	public Action<LeagueMemberData> OnLeagueMemberDetailDataReceive;
	
	/// <summary>
	/// Set only in LoadEnterLeague. It is null while viewing a league other than the player's own.
	/// </summary>
	private LeagueCity selfLeagueCity = null;
	public LeagueCity SelfLeagueCity {
		get { return selfLeagueCity; }
	}
	
	/// <summary>
	/// Invoked after every detail reply that carries a "data" object, with the same LeagueData
	/// instance each time.
	/// </summary>
	public Action<LeagueData> OnCurrentLeagueUpdateAction = null;

	private ActionPointTipPanelCtrl actionPointTipPanelCtrl;
	private ChatLastMsgPanelCtrl chatLastMsgPanelCtrl;
	private BattleWarningDataHolderCtrl battleWarningDataHolderCtrl;



	protected override void Start(){
		// Keeps a repeated Start call from registering the listeners twice and sending a second
		// initial request.
		if (IsStart) {
			return;
		}
		base.Start ();

		// Load some basic trigger
		GameObject.Instantiate(Resources.Load("prefab/league loader"));

		// Get Client
		client = SelveLixManager.Instance.Client;
		// Both listeners are removed again in OnDestroy.
		client.AddResponseListener(OnResponse);
		client.AddHttpCloseListener(OnHttpEnd);

		// Get Player's League Account Info
		this.SendLoadEnterLeague(UserManager.leagueId, true, true);
		UserManager.Instance.InitPlayerByAccount(false);
		
		PinchCamera pc = FindObjectOfType(typeof(PinchCamera)) as PinchCamera;
		pc.Init();
	}

	protected override void OnDestroy(){
		base.OnDestroy ();
		client.RemoveResponseListener(OnResponse);
		client.RemoveHttpCloseListener(OnHttpEnd);
	}

	/// <summary>
	/// The request carries syncLeagueCityDetailLocker, so its close notification reaches
	/// OnSyncLeagueCityDetailQueueEnd through OnHttpEnd. The reply goes to LoadCurLeagueDetail,
	/// which accepts it only if it echoes sid 3.
	/// </summary>
	public void SendLoadCurLeagueDetail(long id, bool sycn, bool manual) {
		UJObject content = UJObject.NewInstance ();
		content.PutLong("id", id);
		content.PutInt("sid", 3);
		client.SendRequest(null, CMD_LOAD_LEAGUE_CITY_DETAIL, content, sycn, syncLeagueCityDetailLocker);
	}
	
	private void LoadCurLeagueDetail(UJObject param) {
		// Replies whose sid differs from the one sent by SendLoadCurLeagueDetail are ignored.
		if (param.GetInt("sid") != 3) {
			return;
		}
		int state = param.GetInt("state");
		// State -1 only shows the message; currentLeague keeps its previous values.
		if (state == -1) {
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		if (state == -2) {
			// On state -2, confirming the message leaves for the empire city scene through
			// DoQuitLeague.
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), delegate(object sender, ChangeUIEventArgs args) {
				this.DoQuitLeague();
			}, this, ChangeUIEventArgs.Empty);
		}
		
		// Created lazily, so CurrentLeague stays null until a detail reply gets past the checks
		// above.
		if (currentLeague == null) {
			currentLeague = new LeagueData();
		}
		
		UJObject leagueData = param.GetUJObject("data");
		// A reply without "data" keeps the old values and fires no event.
		if (leagueData != null) {
			currentLeague.LoadFromUJObject(leagueData);
			if (OnCurrentLeagueUpdateAction != null) {
				OnCurrentLeagueUpdateAction(currentLeague);
			}
		}
	}
	
	public void SendLoadEnterLeague(long leagueId, bool sycn, bool manual){
		// A manual request is dropped while an automatic poll is in flight. Otherwise it pushes
		// the next automatic poll a full duration away: a manual call at Time.time 30 delays the
		// next poll until after 90. Update passes manual = false because it has already set
		// leagueMapSyncing, and this check would otherwise drop its own request.
		if (manual) {
			if (leagueMapSyncing) {
				return;
			}
			nextSyncLeagueMapQueueTime = Time.time + syncLeagueMapDuration;
		}		
		UJObject content = UJObject.NewInstance();
		content.PutLong ("id", leagueId);
		client.SendRequest (null, CMD_LOAD_LEAGUE_MAP, content, sycn, syncLeagueMapLocker);
	}
	
	private void LoadEnterLeague(UJObject param){
		int state = param.GetInt("state");
		// Any negative state shows the message, leaves the league on confirm and keeps the current
		// city maps.
		if (state < 0) {
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), delegate(object sender, ChangeUIEventArgs args) {
				this.DoQuitLeague();
			}, this, ChangeUIEventArgs.Empty);
			return;
		}
		
		int selfLeagueIndex = param.GetInt("selfleague");
		// Only the value 1 marks the viewed league as the player's own; any other value counts as
		// a foreign league.
		this.isSelfLeague = selfLeagueIndex == 1 ? true : false;
		Debug.Log("selfLeagueIndex : " + selfLeagueIndex + " isSelfLeague : " + isSelfLeague);

		UJArray cityAry = param.GetUJArray("cityary");
		// A missing or empty city array leaves both maps as they were, and InitLeagueStyle below
		// still rebuilds from that old data.
		if (cityAry != null && cityAry.Size () > 0) {
			int cityAryLength = cityAry.Size ();
            cityLocationMap.Clear();
			cityMap.Clear();
			for (int i = 0; i < cityAryLength; i++) {
				UJObject cityData = cityAry.GetUJObject (i);
				
				long cityId = cityData.GetLong ("cid");
				LeagueCity city = null;
				// If a cid repeats within one reply, the same LeagueCity is reloaded instead of a
				// second one being added. In cityLocationMap, the last city loaded for a position
				// wins.
				if (cityMap.ContainsKey(cityId)) {
					city = cityMap[cityId];
					city.LoadFromUJObject(cityData);
					cityMap[cityId] = city;
				} else {
					city = new LeagueCity ();
					city.LoadFromUJObject (cityData);				
					cityMap [city.CityId] = city;
				}
                cityLocationMap[city.LocationPos] = city;
			}
		}
		
		if (this.isSelfLeague) {
			selfLeagueCity = GetSelfCity();
		} else {
			selfLeagueCity = null;
		}
		
		// This runs after every map reply, including each timed poll, so the whole map is rebuilt
		// each time.
		this.InitLeagueStyle();
    }
    
    public LeagueCity GetLeagueCityByPosNum(int locationPos) {
        if (cityLocationMap.ContainsKey(locationPos)) {
            return cityLocationMap[locationPos];
        } else {
            return null;
        }
    }
	
	/// <summary>
	/// Returns the first city, in dictionary order, whose IsSelfCity is true, or null if no city
	/// matches.
	/// </summary>
	public LeagueCity GetSelfCity() {
		foreach(LeagueCity city in cityMap.Values) {
			if (city.IsSelfCity()) {
				return city;
			}
		}
		return null;
	}
	
	/// <summary>
	/// For each child index i of "pos_all", finds "pos_i", clears its children and attaches a fresh
	/// collider bound to cityLocationMap[i + 1]. For example, pos_0 gets the city at LocationPos 1.
	/// A slot with no city gets null, and a missing "pos_i" is skipped.
	/// </summary>
	public void AddCityCollider(Dictionary<long, LeagueCity> cityMap){
		Transform parentTran = GameObject.Find("pos_all").transform;
		int childCount = parentTran.childCount;
		for (int i=0; i<childCount; i++){
			Transform childTran = parentTran.FindChild("pos_"+i);
			if (childTran == null) {
				Debug.Log("childTran == null continue");
				continue;
			}
			Util.Clear(childTran, true);
			GameObject btnCollider = Instantiate(gameCityPrefab) as GameObject;
			btnCollider.name = "btnCollider-"+i;
			LeagueCityPersonCtrl btnColliderCtrl = btnCollider.GetComponent<LeagueCityPersonCtrl>();
			btnColliderCtrl.Init(i, OnCityPressedHandler, cityLocationMap.ContainsKey(i + 1) ? cityLocationMap[i + 1] : null, childTran);
			Util.AppendTransformToTransform(btnCollider.transform, childTran);
		}
	}
	
	/// <summary>
	/// The click effect plays before the null check, so empty slots still react. Only slots holding
	/// a city open the detail panel.
	/// </summary>
	private void OnCityPressedHandler(IUIObject uiObj){
		LeagueCityPersonCtrl ctrl = ((IEZDragDrop)uiObj).Data as LeagueCityPersonCtrl;
		LeagueCity city = ctrl.HoldLeagueCity;
		ctrl.PlayClickEffect();
		if (city == null) {
			return;
		} else {
			LeagueCityDetailPanelCtrl cityDetail = ResourceLoader.Instance.GetObjectOf<LeagueCityDetailPanelCtrl>();
			cityDetail.OpenSelf(city.CityId);
		}
	}
    
    private void InitLeagueStyle() {
        AddCityCollider(cityMap);
        CityStyleCtrl csc = FindObjectOfType(typeof(CityStyleCtrl)) as CityStyleCtrl;
		foreach (LeagueCity city in cityMap.Values) {
			GameObject prefab = csc.GetLeagueStylePrefabByLevel(city.CityLevel);
			// Subtracting 1 turns the 1-based LocationPos into the zero-based slot index, matching
			// the pos_i numbering used by AddCityCollider.
			Transform posTransform = csc.FindPosInLeague(city.LocationPos - 1);
			
			string cityName = "city-" + city.LocationPos;
			Transform oldCity = posTransform.FindChild (cityName);
			// The old object is deactivated first because Destroy only takes effect at the end of
			// the frame. This hides it at once while the new object with the same name is added.
			if(oldCity != null){
				oldCity.gameObject.SetActiveRecursively(false);
				GameObject.Destroy(oldCity.gameObject);
			}
			
			GameObject cityGo = Instantiate(prefab) as GameObject;
			cityGo.name = cityName;
			Util.AppendTransformToTransform(cityGo.transform, posTransform);
			
			if (city.IsSelfCity()) {
				GameObject pointerPrefabInstance = Instantiate(pointerPrefab) as GameObject;
				Util.AppendTransformToTransform(pointerPrefabInstance.transform, posTransform);
			}
		}

		// Decide Button Type
		int currentUserLeagueState = GetCurrentUserLeagueState();
		LeagueToolbarCtrl leagueToolbar = ResourceLoader.Instance.GetObjectOf<LeagueToolbarCtrl>();
		LeagueDescPanelCtrl leagueDesc = ResourceLoader.Instance.GetObjectOf<LeagueDescPanelCtrl>();
		LeagueMyLeagueBtnCtrl leagueMyLeague = ResourceLoader.Instance.GetObjectOf<LeagueMyLeagueBtnCtrl>();
		leagueDesc.InitSelf(this);
		// A fresh league detail request goes out on every rebuild, separate from the timed detail
		// poll.
		SendLoadCurLeagueDetail(UserManager.leagueId, false, true);
		// Each of these helpers creates its panel only while its field is null, so repeated
		// rebuilds set the panels up only once.
		InitAPTipPanel();
		InitChatPanel();
		InitBattleWarningDataHolderPanel();
		switch(currentUserLeagueState) {
		case CITY_LEAGUE_STATE_IN_MY_LEAGUE:
			leagueToolbar.OpenSelf(true);
			leagueMyLeague.OpenSelf(false);
			break;
		case CITY_LEAGUE_STATE_NOT_MY_LEAGUE:
			leagueMyLeague.OpenSelf(true);
			leagueToolbar.OpenSelf(false);
			break;
		case CITY_LEAGUE_STATE_NO_LEAGUE:
			leagueToolbar.OpenSelf(false);
			leagueMyLeague.OpenSelf(false);
			break;
		}
		// Update does nothing until this point, so polling starts only after the first map reply
		// has been applied.
		IsUpdate = true;

		// The loading bar is completed only after the first build, not after later polls.
		if (firstRun) {
			firstRun = false;
			StartCoroutine(FixedLevelLoad2CompletePer());
		}
	}

	private bool firstRun = true;

	/// <summary>
	/// Sets the loading bar to 90%, then to 100% 0.1 s later, and hides the loading panel 0.2 s
	/// after that.
	/// </summary>
	private IEnumerator FixedLevelLoad2CompletePer() {
		LevelLoadCtrl.Instance.SetProgressBar(0.9f);
		yield return new WaitForSeconds(0.1f);
		LevelLoadCtrl.Instance.SetProgressBar(1.0f);
		yield return new WaitForSeconds(0.2f);
		LevelLoadCtrl.Instance.HidePanel();
	}


    /// <summary>
    /// A player who belongs to a league but is viewing another one gets
    /// CITY_LEAGUE_STATE_NOT_MY_LEAGUE. A player with no league gets CITY_LEAGUE_STATE_NO_LEAGUE.
    /// </summary>
    public int GetCurrentUserLeagueState() {
        if (isSelfLeague) {
            return CITY_LEAGUE_STATE_IN_MY_LEAGUE;
        } else {
            if (UserManager.Instance.playerInfo.HasLeague()) {
				return CITY_LEAGUE_STATE_NOT_MY_LEAGUE;
			} else {
				return CITY_LEAGUE_STATE_NO_LEAGUE;
			}
        }
    }
    
    /// <summary>
    /// A null payload shows an error tip with the command number. Commands not listed here are
    /// ignored.
    /// </summary>
    private void OnResponse(int cmd, UJObject param){
        if (param == null) {
            TipBoxCtrl.Instance.Show("Response Error. Class LeagueMapManager.cmd:" + cmd);
            return;
        }
        switch (cmd) {
            case CMD_LOAD_LEAGUE_MAP: {
                LoadEnterLeague(param);
                break;
            }
            case CMD_LOAD_LEAGUE_CITY_DETAIL: {
                LoadCurLeagueDetail(param);
                break;
            }
			case CMD_LEAGUE_MEMBER_DETAIL: {
				LoadLeagueMemberDetail(cmd, param);
                break;
            }
        }
    }
	
	/// <summary>
	/// The request sends no locker, so it does not affect polling. The result reaches subscribers
	/// through OnLeagueMemberDetailDataReceive.
	/// </summary>
	public void SendLoadLeagueMemberDetail(long cid, bool sync){
		UJObject content = UJObject.NewInstance ();
		content.PutLong ("cid", cid);
		content.PutInt ("sid", 2);
		client.SendRequest (CMD_LEAGUE_MEMBER_DETAIL, content, sync);
	}
	
	// Receive
	private void LoadLeagueMemberDetail(int cmd, UJObject param){
		int sid = param.GetInt("sid");
		if (sid != 2) {
			return;
		}
		int state = param.GetInt ("state");
		// Any state other than 1 is logged as a warning and dropped, and no event fires.
		if (state != 1) {
			Debug.LogWarning("LoadLeagueMemberDetail msg: " + param.GetUtfString("msg"));
			return;
		}
		
		LeagueMemberData data = new LeagueMemberData ();
		UJObject userData = param.GetUJObject ("data");
		if (userData != null) {
			data.LoadFromUJObject (userData);		
			if (OnLeagueMemberDetailDataReceive != null) {
				OnLeagueMemberDetailDataReceive (data);
			}
		}
	}

	private void InitAPTipPanel() {
		if (actionPointTipPanelCtrl == null) {
			actionPointTipPanelCtrl = ResourceLoader.Instance.GetObjectOf<ActionPointTipPanelCtrl>();
			// attach to activities city resource update
			UserManager.Instance.AddCityResourceChangedEvent(actionPointTipPanelCtrl.OnCityResourceChanged);	
			
			// send load city resource request for display
			UserManager.Instance.SendLoadCityResource(false);

			// Moves the panel 65 units along its local y-axis.
			actionPointTipPanelCtrl.transform.Translate(0f, 65f, 0f);

			actionPointTipPanelCtrl.ShowPanel();
		}
	}

	private void InitChatPanel() {
		if (chatLastMsgPanelCtrl == null) {
			chatLastMsgPanelCtrl = ChatLastMsgPanelCtrl.Instance();
			chatLastMsgPanelCtrl.transform.Translate(0f, 42f, 0f);
			chatLastMsgPanelCtrl.OpenSelf();
		}
	}
	
	private void InitBattleWarningDataHolderPanel() {
		if (battleWarningDataHolderCtrl == null) {
			GameObject go = Instantiate(battleWarningDataHolderPrefab) as GameObject;
			battleWarningDataHolderCtrl = go.GetComponent<BattleWarningDataHolderCtrl>();
			battleWarningDataHolderCtrl.InitSelf();
		}
	}
	
	/// <summary>
	/// The scene is loaded by a coroutine running on this behaviour.
	/// </summary>
	public void DoQuitLeague(){
		StartCoroutine(Util.LoadScene(GameSceneName.GAME_MAIN_EMPIRE_CITY));
	}

	/// <summary>
	/// Update may send the next map poll once Time.time is past this value.
	/// </summary>
	public float nextSyncLeagueMapQueueTime = 0;
	
	bool leagueMapSyncing = false; // net still get package
	
	bool initLeagueMapTimer = true; // start init timer?
	
	/// <summary>
	/// Passed with every map request and compared in OnHttpEnd to tell which request ended. It must
	/// differ from syncLeagueCityDetailLocker.
	/// </summary>
	int syncLeagueMapLocker = 2896584;
	
	public float syncLeagueMapDuration = 60.0f;
	
	public float nextSyncLeagueCityDetailQueueTime = 0;
	
	bool leagueCityDetailSyncing = false; // net still get package
	
	bool initLeagueCityDetailTimer = true; // start init timer?
	
	int syncLeagueCityDetailLocker = 2896585;
	
	public float syncLeagueCityDetailDuration = 60.0f;
	
	/// <summary>
	/// A close notification carrying any other locker value is ignored.
	/// </summary>
	private void OnHttpEnd(int lk) {
        if (lk == syncLeagueMapLocker) {
            OnSyncLeagueMapQueueEnd();
		} else if (lk == syncLeagueCityDetailLocker) {
            OnSyncLeagueCityDetailQueueEnd();
        }
	}
	
	protected override void Update(){
		if (!this.IsUpdate) {
			return;
		}
		
		if (initLeagueMapTimer && Time.time > nextSyncLeagueMapQueueTime && !leagueMapSyncing) {
			leagueMapSyncing = true;
			SendLoadEnterLeague(UserManager.leagueId, false, false);
		}

		// SendLoadCurLeagueDetail never moves nextSyncLeagueCityDetailQueueTime, which starts at
		// 0. So the first Update after IsUpdate is set sends a detail poll at once.
		if (initLeagueCityDetailTimer && Time.time > nextSyncLeagueCityDetailQueueTime && !leagueCityDetailSyncing) {
			leagueCityDetailSyncing = true;
 			SendLoadCurLeagueDetail(UserManager.leagueId, false, false);
		}
	}
	
	private void OnSyncLeagueMapQueueEnd() {
		leagueMapSyncing = false;
		// The next poll is timed from when the previous one ended: if it ends at Time.time 100,
		// the next one is sent after 160.
		nextSyncLeagueMapQueueTime = Time.time + syncLeagueMapDuration;
	}
	
	private void OnSyncLeagueCityDetailQueueEnd() {
		leagueCityDetailSyncing = false;
		nextSyncLeagueCityDetailQueueTime = Time.time + syncLeagueCityDetailDuration;
	}
}
