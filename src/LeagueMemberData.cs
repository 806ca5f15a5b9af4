/*
 * Holds one league member or candidate as sent by the server, including battle, protection and
 * ranking state. LoadFromUJObject fills every field from one object and shifts both time limits by
 * 5. Update later overwrites the changing fields from a freshly loaded instance while keeping
 * identity, honour, post and applicant ordering. Helper methods compare the shifted times with
 * UserManager.curTime and map battle and online state to a display state.
 */
using SelveLix.Data;
/// <summary>
/// 联盟成员数据
/// </summary>
public class LeagueMemberData
{
	//id
	private long id;
	//城市Id
	private long cityId;
	//头像
	private int avatar;
	//城市名字
	private string cityName;
	//等级
	private int level;
	//战斗状态
	private int battleState;
	//在线状态
	private int onlineState;
	//联盟id
	public long leagueId;
	//联盟名
	public string leagueName;
	//我个人的英雄名录数据
	private HeroRankMineData heroRankMineData;
	//胜利次数
	private int winCount;
	//失败次数
	private int loseCount;
	//最高战力英雄对应的排名。0表示没有战力英雄
	private string rank;
	//个人声望
	private int fame;
	//免战时间
	private long protectTime;
	//免进攻时间，用于当前玩家是否能进攻此成员
	private long noWarTime;
	//个人战斗消耗体力值
	private int consumeAP;
	//联盟荣誉
	private int leagueHonor;
	//联盟等级
	private int leagueLevel;
	//联盟职位
	private int leaguePost;
	//上次与当前玩家的战斗结果。0-没有战斗
	private int lastBattleResult;
	//战斗双方玩家的城堡等级与野战城堡等级差距限制描述
	private string battleLevelLimitDesc;
	
	//申请列表排序ID
	private long applicantSortId;
	//职位名
	private string posName;
	//个人自有的荣誉
	private int selfHonour;
	
	public LeagueMemberData()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		id = param.GetLong("id");
		cityId = param.GetLong("cid");
		avatar = param.GetInt("avatar");
		cityName = param.GetUtfString("name");
		level = param.GetInt("level");
		battleState = param.GetInt("batsta");
		onlineState = param.GetInt("online");
		selfHonour = param.GetInt("honor");
		
		leagueId = param.GetLong("leaid");
		leagueName = param.GetUtfString("leaname");
		leagueHonor = param.GetInt("leahonor");
		leagueLevel = param.GetInt("lealevel");
		leaguePost = param.GetInt("leapost");
		
		// The ranking object is optional; when it is missing, heroRankMineData keeps its earlier
		// value, which is null on a fresh instance.
		UJObject heroRankingObj = param.GetUJObject("ranking");
		if(heroRankingObj != null)
		{
			heroRankMineData = new HeroRankMineData();
			heroRankMineData.LoadFromUJObject(heroRankingObj);
		}
		
		winCount = param.GetInt("win");
		loseCount = param.GetInt("lose");
		rank = param.GetUtfString("rank");
		fame = param.GetInt("fame");
		// Both time limits are stored 5 above the sent value. A sent 0 becomes 5, and
		// HasProtectTime and HasNoWarTime treat anything at or below 5 as no limit. A sent 1000
		// becomes 1005, which the IsOver checks compare with the current time.
		protectTime = param.GetLong("protime") + 5;
		noWarTime = param.GetLong("nowartime") + 5;
		consumeAP = param.GetInt("actpoint");
		lastBattleResult = param.GetInt("result");
		battleLevelLimitDesc = param.GetUtfString("levellimit");
		
		// Only a positive "sortid" replaces applicantSortId; zero or negative keeps the earlier
		// value, which is 0 on a fresh instance.
		long sortId = param.GetLong("sortid");
		if(sortId > 0)
		{
			applicantSortId = sortId;
		}
		posName = param.GetUtfString("posname");
	}

	//在服务器中已经计算过，所以采用覆盖的方式
	public void Update(LeagueMemberData other)
	{
		// id, cityId, cityName, selfHonour, leagueHonor, leagueLevel, leaguePost, applicantSortId
		// and posName are not copied, so they keep this instance's values.
		avatar = other.avatar;
		level = other.level;
		battleState = other.battleState;
		onlineState = other.onlineState;
		
		leagueId = other.leagueId;
		leagueName = other.leagueName;
		
		// The ranking data is taken from other even when it is null there.
		heroRankMineData = other.heroRankMineData;
		
		winCount = other.winCount;
		loseCount = other.loseCount;
		rank = other.rank;
		fame = other.fame;
		protectTime = other.protectTime;
		noWarTime = other.noWarTime;
		consumeAP = other.consumeAP;
		lastBattleResult = other.lastBattleResult;
		battleLevelLimitDesc = other.battleLevelLimitDesc;
	}

	public int Avatar {
		get {
			return avatar;
		}
	}
	
	public string BattleLevelLimitDesc {
		get {
			return battleLevelLimitDesc;
		}
	}

	//战斗状态
	public int BattleState {
		get {
			return battleState;
		}
	}

	public long CityId {
		get {
			return cityId;
		}
	}
	
	public string CityName {
		get {
			return cityName;
		}
	}
	
	public int ConsumeAP {
		get {
			return consumeAP;
		}
	}
	
	public int Fame {
		get {
			return fame;
		}
	}

	public long Id {
		get {
			return id;
		}
	}

	public int LastBattleResult {
		get {
			return lastBattleResult;
		}
	}

	public int Level {
		get {
			return level;
		}
	}
	
	public int LoseCount {
		get {
			return loseCount;
		}
	}

	public int OnlineState {
		get {
			return onlineState;
		}
	}

	public long ProtectTime {
		get {
			return protectTime;
		}
	}
	
	public long NoWarTime {
		get {
			return noWarTime;
		}
	}
	
	public bool IsOverNoWarTime()
	{
		// True while curTime has not passed the stored time, e.g. a stored 1005 gives true at 1005
		// and false at 1006; IsOverProtectTime works the same way on protectTime.
		return (long)UserManager.curTime - noWarTime <= 0;
	}
	
	public bool IsOverProtectTime()
	{
		return (long)UserManager.curTime - protectTime <= 0;
	}
	
	public bool HasProtectTime()
	{
		// A stored value above 5 means the server sent a positive protection time.
		return protectTime > 5;
	}
	
	public bool HasNoWarTime()
	{
		return noWarTime > 5;
	}
	
	public string Rank {
		get {
			return rank;
		}
	}
	
	public int WinCount {
		get {
			return winCount;
		}
	}
	
	//获取战斗状态用于Show用
	public int GetBattleShowState()
	{
		// Spy status wins over online status: a spying member shows as spy even when online.
		if(battleState == (int)Protocol.LEAGUE_MEMBER_BAT_STA.LEAGUE_MEMBER_ISSPY)
		{
			return (int)Protocol.LEAGUE_MEMBER_SHOW_STA.LEAGUE_MEMBER_SHOW_ISSPY;
		}
		
		// Any online value other than the online constant, including unknown ones, falls through
		// to offline.
		switch (onlineState)
		{
		case (int)Protocol.USER_ONLINE.USER_ONLINE_ONLINE:
			return (int)Protocol.LEAGUE_MEMBER_SHOW_STA.LEAGUE_MEMBER_SHOW_ONLINE;
		}
		
		return (int)Protocol.LEAGUE_MEMBER_SHOW_STA.LEAGUE_MEMBER_SHOW_OFFLINE;
	}
	
	public HeroRankMineData HeroRankMineData
	{
		get
		{
			return heroRankMineData;
		}
	}
	
	public long LeagueId
	{
		get
		{
			return leagueId;
		}
	}
	
	public bool HasLeague()
	{
		// A league id of 0 or less means no league.
		return leagueId > 0;
	}
	
	public string LeagueName
	{
		get
		{
			return leagueName;
		}
	}

	public long ApplicantSortId {
		get {
			return applicantSortId;
		}
		set {
			applicantSortId = value;
		}
	}

	public string PosName {
		get {
			return posName;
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

	public int LeagueLevel {
		get {
			return leagueLevel;
		}
		set {
			leagueLevel = value;
		}
	}

	public int LeaguePost{
		get{
			return leaguePost;
		}
		set{
			leaguePost = value;
		}
	}

	public int SelfHonour {
		get {
			return selfHonour;
		}
	}
}
