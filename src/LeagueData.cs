/*
 * Holds a league's full profile as loaded from a server object, with setters for every field.
 * LoadFromUJObject overwrites the fields it reads but skips freeCityNum, garrisonedCityNum and
 * lastRank, so those keep their prior values until set directly. lastRank starts at -1 to mean no
 * ranking comparison. IsFull compares the member count with the cap.
 */
using SelveLix.Data;
using UnityEngine;
/// <summary>
///  联盟的详细信息，不同的接口获取的联盟信息不一样，确保需要的参数的正确性
///  （比如加入列表只有少数参数等）
/// </summary>
public class LeagueData
{
	private long id = 0;
	private string name = null;
	private string flag = null;
	private string desc = null;
	private int level;
	private int honor;
	private string rank = null;
	private int memberNum;
	private int memberMax;
	private int freeCityNum;
	private int garrisonedCityNum;
	private long admin;
	private string adminName = null;
	private int state;
	//距离发起联盟战还有一定的时间
	private long warStartTime;
	//联盟声望
	private int fame;
	//联盟正常等级
	private int leagueHonor;
	//联盟声望等级
	private int leagueLevel;
	//农田奖励加成
	private float cropAddition;
	//经验奖励加成
	private float expAddition;
	//赠送的资源数
	private int presentResLimit;
	//排序。-1时不需要比较排序
	private int lastRank = -1;
	
	public LeagueData()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		fame = param.GetInt("fame");
		id = param.GetLong("id");
        name = param.GetUtfString("name");
        flag = param.GetUtfString("flag");
        desc = param.GetUtfString("desc");
        level = param.GetInt("level");
        honor = param.GetInt("honor");
        rank = param.GetUtfString("rank");
        memberNum = param.GetInt("memnum");
        // The member cap comes from the "menmax" key, and IsFull depends on it.
        memberMax = param.GetInt("menmax");
        admin = param.GetLong("admid");
        adminName = param.GetUtfString("admname");
        leagueHonor = param.GetInt("leahonor");
        leagueLevel = param.GetInt("lealevel");
        state = param.GetInt("state");
        warStartTime = param.GetLong("warst");

        // Crop and experience bonuses are read as floats and stored unchanged; no scaling to
        // percent happens here.
        cropAddition = param.GetFloat("cropaddit");
        expAddition = param.GetFloat("expaddit");

        // The donated-resource limit comes from the "trares" key.
        presentResLimit = param.GetInt("trares");
    }

	public long Admin {
		get {
			return admin;
		}
		set {
			admin = value;
		}
	}

	public string AdminName {
		get {
			return adminName;
		}
		set {
			adminName = value;
		}
	}

	public string Desc {
		get {
			return desc;
		}
		set {
			desc = value;
		}
	}
	
	public int Fame {
		get {
			return fame;
		}
		set {
			fame = value;
		}
	}
	
	public string Flag {
		get {
			return flag;
		}
		set {
			flag = value;
		}
	}

	/// <summary>
	/// freeCityNum and garrisonedCityNum are not read by LoadFromUJObject; only these setters
	/// change them.
	/// </summary>
	public int FreeCityNum {
		get {
			return freeCityNum;
		}
		set {
			freeCityNum = value;
		}
	}
	
	public int GarrisonedCityNum {
		get {
			return garrisonedCityNum;
		}
		set {
			garrisonedCityNum = value;
		}
	}
	
	public int Honor {
		get {
			return honor;
		}
		set {
			honor = value;
		}
	}

	public long Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}
	
	/// <summary>
	/// -1 means this league takes no part in rank comparison. The loader never sets it, so only
	/// callers change it.
	/// </summary>
	public int LastRank {
		get {
			return lastRank;
		}
		set {
			lastRank = value;
		}
	}
	
	public int Level {
		get {
			return level;
		}
		set {
			level = value;
		}
	}

	public int MemberMax {
		get {
			return memberMax;
		}
		set {
			memberMax = value;
		}
	}
	
	/// <summary>
	/// Full once memberNum reaches memberMax, e.g. 30 of 30 is full and 29 of 30 is not. With
	/// memberMax 0, any count of zero or more reads as full. Each call also writes both values to
	/// the Unity log.
	/// </summary>
	public bool IsFull()
	{
		Debug.Log("memberNum : " + memberNum + " memberMax : " + memberMax);
		return memberNum >= memberMax;
	}

	public int MemberNum {
		get {
			return memberNum;
		}
		set {
			memberNum = value;
		}
	}

	public string Name {
		get {
			return name;
		}
		set {
			name = value;
		}
	}

	public string Rank {
		get {
			return rank;
		}
		set {
			rank = value;
		}
	}
	
	public int State {
		get {
			return state;
		}
		set {
			state = value;
		}
	}

	public long WarStartTime {
		get {
			return warStartTime;
		}
		set {
			warStartTime = value;
		}
	}
	
	public bool HaveWarStartTime()
	{
		return warStartTime == 0;
	}
	
	public float CropAddition {
		get {
			return cropAddition;
		}
		set {
			cropAddition = value;
		}
	}

	public float ExpAddition {
		get {
			return expAddition;
		}
		set {
			expAddition = value;
		}
	}

	public int PresentResLimit {
		get {
			return presentResLimit;
		}
		set {
			presentResLimit = value;
		}
	}

	/// <summary>
	/// leagueLevel and leagueHonor come from "lealevel" and "leahonor", separate from the plain
	/// level and honor keys read into Level and Honor.
	/// </summary>
	public int LeagueLevel {
		get {
			return leagueLevel;
		}
		set {
			leagueLevel = value;
		}
	}

	public int LeagueHonor {
		get {
			return leagueHonor;
		}
		set {
			leagueHonor = value;
		}
	}
}
