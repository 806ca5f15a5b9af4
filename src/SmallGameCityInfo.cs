/*
 * Holds the client side of the mini-game server exchange. Start registers response and HTTP-error
 * listeners on the shared NetClient and requests the city info. OnResponse routes replies by
 * command id: 300 fills cityInfo, CMD_SMALL_GAME_SCORE records responseState and opens the report
 * panel, and CMD_SMALL_GAME_RANK stores the best score and rank text. Other scripts reach it
 * through Instance, send with SendSmallGameScore and SendSmallGameRank, and later read
 * responseState, heightScore and myRank.
 */
using UnityEngine;

using SelveLix;
using SelveLix.Data;

public class SmallGameCityInfo : MonoBehaviour
{
    /// <summary>
    /// The score command and its locker share 2300; the error listener matches the locker to single
    /// out a failed score upload.
    /// </summary>
    public const int CMD_SMALL_GAME_SCORE = 2300;
	
	public const int LOCKER_SMALL_GAME_SCORE = 2300;
    public const int CMD_SMALL_GAME_RANK = 1308;

	public const int SMALLGAME_ROLL_WOOD = 1;
	public const int SMALLGAME_PICK_GOLD = 2;
	public const int SMALLGAME_FALL_STONE = 3;

	public SGBattleReport sGBattleReport;
    private NetClient client;
    public int heightScore;
    public string myRank;
    public int responseState;
    private static SmallGameCityInfo mInstance;
    /// <summary>
    /// Awake assigns mInstance directly, so the scene search only runs when Instance is read before
    /// Awake or after the object is destroyed.
    /// </summary>
    public static SmallGameCityInfo Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(SmallGameCityInfo)) as SmallGameCityInfo;
            }
            return mInstance;
        }
    }

    //战场信息
    public CityInfo cityInfo;
    public CityInfo CityInfo
    {
        get { return cityInfo; }
    }

    void LoadCityInfo_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            Debug.LogWarning("LoadCityInfo_Itnl ST: " + state);
            return;
        }
        // An existing cityInfo is reused, so later loads write into the same object.
        if (cityInfo == null)
        {

            cityInfo = new CityInfo();
        }
        cityInfo.LoadFromUJObject(param);
        Debug.Log("get info from sever");
    }
    void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            Debug.Log("Error--->>>SmallGameCityInfo line 58");
            return;
        }

        if (cmd == 300) //城市信息读取
        {
            LoadCityInfo_Itnl(param);

        }
        else if (cmd == CMD_SMALL_GAME_SCORE) //小游戏报告
        {
            int state = param.GetInt("state");
            // Stored before the state check, so GoldTimeCtrl also sees failure codes.
            responseState = state;
            if (state != 1)
            {
                Debug.LogWarning("Little game response" + state);
                return;
            }
            sGBattleReport = FindObjectOfType(typeof(SGBattleReport)) as SGBattleReport;
            sGBattleReport.ShowPanel();

        }
        else if (cmd == CMD_SMALL_GAME_RANK)
        {
            LoadSmallGame(param);
            Debug.Log(myRank);
        }
    }

    void Start()
    {
        client = SelveLixManager.Instance.Client;
        client.AddResponseListener(this.OnResponse);
		// When the score request fails, responseState becomes 2 and the report panel shows zeros
		// with "--" as the rank.
		client.AddHttpErrorListener((ex,locker)=>{
		
			if (locker != LOCKER_SMALL_GAME_SCORE) {
				Debug.Log ("wang luo lian jie zheng chang");
				return;
			}
			
			responseState = 2;
			
			Debug.Log("0921--------------------------");
			sGBattleReport = FindObjectOfType(typeof(SGBattleReport)) as SGBattleReport;
			sGBattleReport.ShowPanel();
			sGBattleReport.ShowText(0, 0, 0, "--");
		});
        LoadCityInfo();
    }

    void Awake()
    {
        mInstance = this;
    }

    void Update()
    {

    }
    /// <summary>
    /// 读取战场信息
    /// </summary>
    public void LoadCityInfo()
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("id", UserManager.Instance.playerInfo.CityId);
        client.SendRequest(300, param, false);
    }

	/// <summary>
	/// One item, with iid set to gid and count, is nested in an "item" array; GoldTimeCtrl passes
	/// the raw score as count and 2 as gid.
	/// </summary>
	public void SendSmallGameScore(long cid, int sgid, int point, int count, int gid)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("cid", cid);
        param.PutInt("sgid", sgid);
        param.PutInt("point", point);
        UJArray ja = UJArray.NewInstance();
        UJObject jo = UJObject.NewInstance();
        jo.PutInt("iid", gid);
        jo.PutInt("count", count);
        ja.AddUJObject(jo);
        param.PutUJArray("item", ja);
		// Only this request carries the locker that the HTTP error listener checks.
		client.SendRequest(null,CMD_SMALL_GAME_SCORE, param, true, LOCKER_SMALL_GAME_SCORE);
    }

    public void SendSmallGameRank(int point, int sgid)
    {
        UJObject param = UJObject.NewInstance();
        param.PutInt("point", point);
        param.PutInt("sgid", sgid);
		client.SendRequest(CMD_SMALL_GAME_RANK, param, false);
    }

    void LoadSmallGame(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            Debug.LogWarning("LoadSmallGameInfo_Itnl ST: " + state);
            return;
        }
        // These change only on state 1; on other states the earlier values stay.
        heightScore = param.GetInt("point");
        myRank = param.GetUtfString("mine");
    }
}
