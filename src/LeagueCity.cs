/*
 * Holds one league-held city as read from a server object by LoadFromUJObject, with setters for
 * every field. Two helpers answer common questions from raw ints: IsSelfCity checks the "lmself"
 * flag, and IsAdminPost compares the player's post with the admin value in Protocol.
 */
using SelveLix.Data;

/// <summary>
/// 占领城市数据
/// </summary>
public class LeagueCity
{
	//城市Id
	private long cityId;
	//联盟Id
	private long leagueId;
	//等级
	private int cityLevel;
	//城市名
	private string cityName;
	//职位
	private int post;
	//联盟城市状态
	private int lmState;
	//开始锁住的时间
	private long lockEnd;
	//城市在大地图中的位置
	private int locationPos;
	//城市创建时间
	private long createTime;
	//标记是否是自有的城市
	private int selfCityState;
	
	public LeagueCity()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		cityId = param.GetLong("cid");
		leagueId = param.GetLong("lid");
		cityLevel = param.GetInt("level");
		cityName = param.GetUtfString("name");
		post = param.GetInt("post");
		lmState = param.GetInt("lmstate");
		// lockEnd and createTime are longs stored as sent; no conversion to local time happens
		// here.
		lockEnd = param.GetLong("lockend");
		locationPos = param.GetInt("location");
		createTime = param.GetLong("createtime");
		// The "lmself" flag lands in selfCityState, which IsSelfCity reads.
		selfCityState = param.GetInt("lmself");
	}

	public int SelfCityState {
		get {
			return selfCityState;
		}
		set {
			selfCityState = value;
		}
	}
	
	/// <summary>
	/// Only a flag of exactly 1 counts as the player's own city; 0 or any other value returns
	/// false.
	/// </summary>
	public bool IsSelfCity()
	{
		return selfCityState == 1;
	}

	public long CityId {
		get {
			return cityId;
		}
		set {
			cityId = value;
		}
	}

	public int CityLevel {
		get {
			return cityLevel;
		}
		set {
			cityLevel = value;
		}
	}
	
	public string CityName {
		get {
			return cityName;
		}
		set {
			cityName = value;
		}
	}

	public long CreateTime {
		get {
			return createTime;
		}
		set {
			createTime = value;
		}
	}

	public long LeagueId {
		get {
			return leagueId;
		}
		set {
			leagueId = value;
		}
	}

	public int LmState {
		get {
			return lmState;
		}
		set {
			lmState = value;
		}
	}

	public int LocationPos {
		get {
			return locationPos;
		}
		set {
			locationPos = value;
		}
	}
	
	public long LockEnd {
		get {
			return lockEnd;
		}
		set {
			lockEnd = value;
		}
	}

	public int Post {
		get {
			return post;
		}
		set {
			post = value;
		}
	}
	
	//自己是否是管理者
	public bool IsAdminPost()
	{
		return post ==(int)Protocol.LEAGUE_POST.LEAGUE_POST_ADMIN;
	}
}
