using System;
using SelveLix;
using SelveLix.Data;

/// <summary>
/// The signed-in player: PlayerInfo (loaded after the account login), the city's resources, and
/// the server clock. curTime is the server time in seconds, set from replies that carry svrtime
/// and advanced each frame by TimeManager.
/// </summary>
public class UserManager {
	public const int CMD_LOAD_PLAYER_INFO = 200;
	public const int CMD_LOAD_CITY_RESOURCE = 301;
	public const int CMD_SEND_DEVICE_TOKEN = 108;

	/// <summary>Server time in seconds.</summary>
	public static double curTime;
	/// <summary>The league whose map the league scene opens.</summary>
	public static long leagueId;
	/// <summary>Server time in milliseconds when the current PVE battle started, and the client clock (Util.currentTimeMillis) at that moment.</summary>
	public static long curMsTime;
	public static long startPVEMsTime;

	private static UserManager instance;

	public PlayerInfo playerInfo;
	public Action<PlayerInfo> OnPlayerInfoLoaded;

	private CityResourceData cityResourceData;
	private Util.UIEventHandler cityResourceChanged;
	private int redeemEnabled;
	private NetClient client;

	public static UserManager Instance {
		get {
			if (instance == null) {
				instance = new UserManager();
			}
			return instance;
		}
	}

	private UserManager() {
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
	}

	public static long GetCurTime() {
		return (long)curTime;
	}

	/// <summary>True while endTime (server seconds) is still ahead of the server clock.</summary>
	public static bool CompareClientTime(long endTime) {
		return endTime > GetCurTime();
	}

	public CityResourceData CityResourceData {
		get {
			return cityResourceData;
		}
	}

	/// <summary>Whether the shop's redeem-code tab is offered, as the account login reports it (1 on).</summary>
	public int RedeemEnabled {
		get {
			return redeemEnabled;
		}
		set {
			redeemEnabled = value;
		}
	}

	/// <summary>Handlers hear every city resource load, with the CityResourceData as args.Data.</summary>
	public void AddCityResourceChangedEvent(Util.UIEventHandler handler) {
		cityResourceChanged += handler;
	}

	public void RemoveCityResourceChangedEvent(Util.UIEventHandler handler) {
		cityResourceChanged -= handler;
	}

	/// <summary>
	/// Loads the player of the account in ScopeHolder.attr["account_id"] (-1 when the gate login
	/// left it unknown, and the session tells the server); OnPlayerInfoLoaded follows.
	/// </summary>
	public void InitPlayerByAccount(bool sync) {
		UJObject param = UJObject.NewInstance();
		param.PutLong("aid", Convert.ToInt64(ScopeHolder.attr["account_id"]));
		client.SendRequest(CMD_LOAD_PLAYER_INFO, param, sync);
	}

	public void SendLoadCityResource(bool sync = false) {
		UJObject param = UJObject.NewInstance();
		param.PutLong("cid", playerInfo.CityId);
		client.SendRequest(CMD_LOAD_CITY_RESOURCE, param, sync);
	}

	/// <summary>Registers this device with the server for notices.</summary>
	public void SendDeviceToken() {
		UJObject param = UJObject.NewInstance();
		param.PutUtfString("token", UnityEngine.SystemInfo.deviceUniqueIdentifier);
		param.PutInt("device", Util.GetDeviceType());
		client.SendRequest(CMD_SEND_DEVICE_TOKEN, param, false);
	}

	private void OnResponse(int cmd, UJObject param) {
		if (cmd == CMD_LOAD_PLAYER_INFO) {
			LoadPlayerInfo(param);
		} else if (cmd == CMD_LOAD_CITY_RESOURCE) {
			LoadCityResource(param);
		}
	}

	private void LoadPlayerInfo(UJObject param) {
		if (param == null) return;
		if (param.GetInt("state") != 1) {
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		if (playerInfo == null) {
			playerInfo = new PlayerInfo();
		}
		playerInfo.LoadFromUJObject(param);
		// Each listener of a live object in turn, as NetClient calls its own (a destroyed scene's
		// panel compares equal to null); one that throws is logged, and the others still run.
		NetClient.Call(OnPlayerInfoLoaded, listener => listener(playerInfo));
	}

	private void LoadCityResource(UJObject param) {
		if (param == null) return;
		if (param.GetInt("state") != 1) {
			Debug.LogWarning("LoadCityResource ST: " + param.GetInt("state") + "/" + param.GetUtfString("msg"));
			return;
		}
		if (cityResourceData == null) {
			cityResourceData = new CityResourceData();
		}
		cityResourceData.LoadFromUJObject(param);
		if (cityResourceChanged != null) {
			ChangeUIEventArgs args = new ChangeUIEventArgs(cityResourceData);
			foreach (Util.UIEventHandler handler in cityResourceChanged.GetInvocationList()) {
				if (NetClient.Live(handler)) {
					handler(this, args);
				}
			}
		}
	}
}
