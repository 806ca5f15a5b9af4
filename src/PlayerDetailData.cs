/*
 * Player records for ranking, league and scouting screens are built from server data.
 * PlayerDetailData is the central record. It is filled from a UJObject, refreshed from a
 * LeagueMemberData through Update, or created from one by CreateByLeagueMemberDetail, and it
 * answers time checks against UserManager.curTime. HeroRankContentData wraps a list of these
 * records plus the caller's own HeroRankMineData. UnderAtkContentData loads records, drops repeats
 * by city id and splits them into a first group of up to four and a second group for the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using SelveLix.Data;

public class HeroRankContentData
{
    /// <summary>
    /// 英雄榜列表
    /// </summary>
    List<PlayerDetailData> heroRankList;

    /// <summary>
    /// 自己的英雄排行信息
    /// </summary>
    HeroRankMineData selfHeroRank;

    /// <summary>
    /// init ...
    /// </summary>
    public HeroRankContentData()
    {
    }

    /// <summary>
    /// Rebuilds the list on every call; a missing or empty "data" array leaves HeroRankList empty.
    /// </summary>
    public void LoadFromUJObject(UJObject param)
    {
        heroRankList = new List<PlayerDetailData>();
        UJArray heroRankArray = param.GetUJArray("data");
        if (heroRankArray != null && heroRankArray.Size() > 0)
        {
            for (int i = 0; i < heroRankArray.Size(); i++)
            {
                PlayerDetailData md = new PlayerDetailData();
                md.LoadFromUJObject(heroRankArray.GetUJObject(i));
                heroRankList.Add(md);
            }
        }

        // SelfHeroRank is always a new object even when "self" is missing;
        // HeroRankMineData.LoadFromUJObject ignores null, so win and lose then stay 0 and MineRank
        // stays null.
        selfHeroRank = new HeroRankMineData();
        selfHeroRank.LoadFromUJObject(param.GetUJObject ("self"));
    }

    public List<PlayerDetailData> HeroRankList
    {
        get
        {
            return heroRankList;
        }
    }

    public HeroRankMineData SelfHeroRank
    {
        get
        {
            return selfHeroRank;
        }
    }
}

public class HeroRankMineData
{
    int win;
    int lose;
    string mineRank;

    public HeroRankMineData()
    {

    }

    /// <summary>
    /// A null param leaves every field untouched, so on a reused instance the old values survive.
    /// </summary>
    public void LoadFromUJObject(UJObject param)
    {
        if (param != null)
        {
            mineRank = param.GetUtfString("mine");
            win = param.GetInt("win");
            lose = param.GetInt("lose");
        }
    }

    public int Lose
    {
        get
        {
            return lose;
        }
    }

    public string MineRank
    {
        get
        {
            return mineRank;
        }
    }

    public int Win
    {
        get
        {
            return win;
        }
    }
}

public class PlayerDetailData
{

    long id;
    long cityId;
    int avatar;
    string cityName;
    int level;
    int battleState;
    int onlineState;
    /// <summary>
    /// 联盟
    /// </summary>
    public long leagueId;

    /// <summary>
    /// leagueName and leagueId are public fields, so callers can write them directly even though
    /// the LeagueName and LeagueId properties are read-only.
    /// </summary>
    public string leagueName;

    int winCount;
    int loseCount;
    HeroRankMineData heroRankMineData;
    string rank;
    int fame;

    /// <summary>
    /// 占领城市的和平保护到期时间
    /// </summary>
    long protectTime;
    /// <summary>
    /// Expiry of the no-attack period, stored by LoadFromUJObject with 5 added in the same way as
    /// protectTime.
    /// </summary>
    long noWarTime;

    /// <summary>
    /// 玩家消耗体力
    /// </summary>
    int consumeAP;
    
    /// <summary>
    /// 上一次战斗结果
    /// 请通过 LastBattleResult 判断自己是胜利还是失败了 不要在LastBattleResult进行自己判断啦
    /// </summary>
    int lastBattleResult;

	/// <summary>
	/// 战斗等级限制描述，在战斗状态为FIGHT,FREE,OFFLINE才有
	/// </summary>
	string battleLevelLimitDesc;

    /// <summary>
    /// 联盟的排序ID
    /// </summary>
    long applicantSortId;

    /// <summary>
    /// 玩家联盟地位名称
    /// </summary>
    string posName;

	/// <summary>
	/// init
	/// </summary>
	public PlayerDetailData()
	{
	}

	/// <summary>
	/// 从协议实体中创建出来一个实体
	/// </summary>
	/// <param name="param"></param>
	public void LoadFromUJObject(UJObject param)
	{
        // Overwrites most fields on every call. heroRankMineData is replaced only when "ranking"
        // is present, applicantSortId only when "sortid" is positive, and selfHonor is never
        // touched, so a reused instance can keep those values from an earlier source.
        id = param.GetLong("id");
        cityId = param.GetLong("cid");
        avatar = param.GetInt("avatar");
        cityName = param.GetUtfString("name");
        level = param.GetInt("level");
        battleState = param.GetInt("batsta");
        onlineState = param.GetInt("online");
        leagueId = param.GetLong("leaid");
        leagueName = param.GetUtfString("leaname");
        leagueHonor = param.GetInt("leahonor");
        leagueLevel = param.GetInt("lealevel");
        leaguePost = param.GetInt("leapost");
        UJObject rankObject = param.GetUJObject("ranking");
		if (rankObject != null) 
		{
			heroRankMineData =new HeroRankMineData();
			heroRankMineData.LoadFromUJObject(rankObject);
		}

        winCount = param.GetInt("win");
        loseCount = param.GetInt("lose");
        rank = param.GetUtfString("rank");
		fame = param.GetInt("fame");
        protectTime = param.GetLong("protime")+5;//服务器的协议会变 先前端延迟5s来兼容吧客户端的BUG
        // Uses the same 5 offset as protectTime, which HasNoWarTime relies on: a server value of 0
        // is stored as 5.
        noWarTime = param.GetLong("nowartime") + 5;
        consumeAP = param.GetInt("actpoint");
        lastBattleResult = param.GetInt("result");
		battleLevelLimitDesc = param.GetUtfString("levellimit");

        long tempId = param.GetLong("sortid");
        // Zero or negative sort ids are ignored; on a fresh instance ApplicantSortId then stays 0.
        if (tempId > 0)
        {
            applicantSortId = tempId;
        }

        posName = param.GetUtfString("posname");
	}

    /// <summary>
    /// 从玩家联盟成员实体中构建为PlayerDetailData玩家详细信息实体
    /// </summary>
    /// <param name="other"></param>
    public void Update(LeagueMemberData other)
    {
        // Refreshes state from a league member while keeping this record's identity: id, cityId,
        // cityName, posName, applicantSortId and selfHonor are not changed.
        avatar = other.Avatar;
        level = other.Level;
        battleState = other.BattleState;
        onlineState = other.OnlineState;
		leagueId = other.LeagueId;
		leagueName = other.LeagueName;
		leagueHonor = other.LeagueHonor;
		leagueLevel = other.LeagueLevel;
		leaguePost = other.LeaguePost;

        // The HeroRankMineData reference is shared, not copied, so both objects point to the same
        // instance.
        heroRankMineData = other.HeroRankMineData;
        
        winCount = other.WinCount;
        loseCount = other.LoseCount;
        rank = other.Rank;
        fame = other.Fame;
        // Times are copied as the member holds them; no 5 offset is added on this path.
        protectTime = other.ProtectTime;
        noWarTime = other.NoWarTime;
        consumeAP = other.ConsumeAP;
        lastBattleResult = other.LastBattleResult;
        battleLevelLimitDesc = other.BattleLevelLimitDesc;
    }

    /// <summary>
    /// Builds a new record from a league member. Unlike Update it also sets id, cityId, cityName
    /// and selfHonor, but it leaves leagueHonor, leagueLevel, leaguePost, posName and
    /// applicantSortId at their defaults.
    /// </summary>
    public static PlayerDetailData CreateByLeagueMemberDetail(LeagueMemberData other)
    {
        PlayerDetailData data = new PlayerDetailData();
        data.id = other.Id;
        data.cityId = other.CityId;
        data.avatar = other.Avatar;
        data.cityName = other.CityName;
        data.level = other.Level;
        data.battleState = other.BattleState;
        data.onlineState = other.OnlineState;
        data.leagueId = other.LeagueId;
        data.leagueName = other.LeagueName;
        data.heroRankMineData = other.HeroRankMineData;
        
        data.winCount = other.WinCount;
        data.loseCount = other.LoseCount;
        data.rank = other.Rank;
        data.fame = other.Fame;
        data.protectTime = other.ProtectTime;
        data.noWarTime = other.NoWarTime;
        data.consumeAP = other.ConsumeAP;
        data.lastBattleResult = other.LastBattleResult;
        data.battleLevelLimitDesc = other.BattleLevelLimitDesc;

        // SelfHonour on the member maps to selfHonor here, the only assignment of that field
        // outside its setter.
        data.selfHonor = other.SelfHonour;
        return data;
    }

    /// <summary>
    /// 头像id
    /// </summary>
    public int Avatar
    {
        get
        {
            return avatar;
        }
    }

    /// <summary>
    /// 战斗等级限制描述，在战斗状态为FIGHT,FREE,OFFLINE才有
    /// </summary>
    public string BattleLevelLimitDesc
    {
        get
        {
            return battleLevelLimitDesc;
        }
    }

    /// <summary>
    /// 玩家战斗状态1防守，2进攻花费体力3免费模式4离线
    /// </summary>
    public int BattleState
    {
        get
        {
            return battleState;
        }
    }

    /// <summary>
    /// 玩家城市id
    /// </summary>
    public long CityId
    {
        get
        {
            return cityId;
        }
    }

    /// <summary>
    /// 玩家城市的名字
    /// </summary>
    public string CityName
    {
        get
        {
            return cityName;
        }
    }

    /// <summary>
    /// 玩家消耗体力
    /// </summary>
    public int ConsumeAP
    {
        get
        {
            return consumeAP;
        }
    }

    /// <summary>
    /// 玩家消耗荣耀
    /// </summary>
    public int Fame
    {
        get
        {
            return fame;
        }
    }

    /// <summary>
    /// 玩家id
    /// </summary>
    public long Id
    {
        get
        {
            return id;
        }
    }

    /// <summary>
    /// 上一次战斗结果
    /// 请通过 LastBattleResult 判断自己是胜利还是失败了 不要在LastBattleResult进行自己判断啦
    /// </summary>
    public int LastBattleResult
    {
        get
        {
            return lastBattleResult;
        }
    }

    /// <summary>
    /// 玩家等级
    /// </summary>
    public int Level
    {
        get
        {
            return level;
        }
    }

    /// <summary>
    /// 失败次数
    /// </summary>
    public int LoseCount
    {
        get
        {
            return loseCount;
        }
    }

    /// <summary>
    /// 玩家在线状态1在线，2离线
    /// </summary>
    public int OnlineState
    {
        get
        {
            return onlineState;
        }
    }

    /// <summary>
    ///  和平保护到期时间
    /// </summary>
    public long ProtectTime
    {
        get { return protectTime; }
    }

    /// <summary>
    /// 不被攻击到期时间
    /// </summary>
    public long NoWarTime
    {
        get { return noWarTime; }
    }
    /// <summary>
    /// 没有和平保护时间
    /// </summary>
    /// <returns></returns>
    public bool IsOverNoWarTime()
    {
        // True while UserManager.curTime has not passed noWarTime: with a stored 1005, a current
        // time of 1003 gives -2 and true, while 1006 gives 1 and false.
        return UserManager.curTime - noWarTime <= 0;
    }

    /// <summary>
    /// 是不是过了和平保护时间
    /// </summary>
    /// <returns></returns>
    public bool IsOverProtectTime()
    {
        // Same comparison against protectTime: the result is true for any current time up to and
        // including the stored expiry.
        return UserManager.curTime - protectTime <= 0; 
    }

    /// <summary>
    /// 和平保护时间
    /// </summary>
    /// <returns></returns>
    public bool HasProtectTime()
    {
        // Because LoadFromUJObject adds 5, a server value of 0 is stored as 5 and reads as no
        // protection, while a server value of 1 is stored as 6 and reads as protected.
        return protectTime > 5;
    }

    /// <summary>
    /// 是否有不被攻击时间
    /// </summary>
    /// <returns></returns>
    public bool HasNoWarTime()
    {
        // Same threshold as HasProtectTime, applied to noWarTime.
        return noWarTime > 5;
    }

    /// <summary>
    /// 排名字母
    /// </summary>
    public string Rank
    {
        get { return rank; }
    }

    /// <summary>
    /// 胜利场数
    /// </summary>
    public int WinCount
    {
        get
        {
            return winCount;
        }
    }

    #region 战场面板表现需要的额外属性值
    /// <summary>
    /// 获取战斗状态
    /// </summary>
    /// <returns></returns>
    public int GetBattleShowState()
    {
        // Battle state 2 takes precedence over online state: battleState 2 gives 1 whatever
        // onlineState is; otherwise onlineState 1 gives 2, and any other value, including 0, gives
        // 3.
        if (this.battleState == 2)
        {
            return 1;
        }
        switch (this.onlineState)
        {
            case 1:
                return 2;
            default:
                return 3;
        }
    }
    #endregion

    /// <summary>
    /// 玩家的英雄排行榜
    /// </summary>
    public HeroRankMineData HeroRankMineData
    {
        get
        {
            return heroRankMineData;
        }
    }

    /// <summary>
    /// 玩家的联盟ID 成员所属的联盟ID
    /// 如果没有联盟那么就是0
    /// </summary>
    public long LeagueId
    {
        get
        {
            return leagueId;
        }
    }

    /// <summary>
    /// 玩家的联盟名字
    /// 成员所属的联盟名字
    /// 如果没有联盟那么就是0
    /// </summary>
    public string LeagueName
    {
        get
        {
            return leagueName;
        }
    }

    /// <summary>
    /// 联盟排序id
    /// </summary>
    public long ApplicantSortId
    {
        get { return applicantSortId; }
        // Writable so callers can reassign the sort key; LoadFromUJObject only replaces it with a
        // positive value.
        set { applicantSortId = value; }
    }

    /// <summary>
    /// 玩家职位信息
    /// </summary>
    public string PosName
    {
        get {
            return posName;
        }
    }

    #region 内聚玩家在联盟中的信息

    /// <summary>
    /// 联盟提升值
    /// </summary>
	int leagueHonor;
    /// <summary>
    /// League fields are set from "leahonor", "lealevel" and "leapost" by LoadFromUJObject, copied
    /// by Update, and can also be written through these setters.
    /// </summary>
    public int LeagueHonor
    {
        get { return leagueHonor; }
        set { leagueHonor = value; }
    }

    /// <summary>
    /// 成员荣耀值
    /// </summary>
	int selfHonor;
    public int SelfHonor
    {
        get { return selfHonor; }
        set { selfHonor = value; }
    }

    /// <summary>
    /// 联盟等级
    /// </summary>
	int leagueLevel;
    public int LeagueLevel
    {
        get { return leagueLevel; }
        set { leagueLevel = value; }
    }

    /// <summary>
    /// 玩家联盟地位
    /// </summary>
	int leaguePost;
    public int LeaguePost
    {
        get { return leaguePost; }
        set { leaguePost = value; }
    }


    #endregion
}


/// <summary>
/// Both lists are null until LoadFromUJObject runs, so the count and empty checks need a load
/// first.
/// </summary>
public class UnderAtkContentData
{
    /// <summary>
    /// 侦查列表1，最多4个
    /// </summary>
    List<PlayerDetailData> underAtkList1;

    /// <summary>
    /// 侦查列表2
    /// </summary>
    List<PlayerDetailData> underAtkList2;

    /// <summary>
    /// init ...
    /// </summary>
    public UnderAtkContentData()
    {
    }

    public void LoadFromUJObject(UJObject param)
    {
        underAtkList1 = new List<PlayerDetailData>();
        underAtkList2 = new List<PlayerDetailData>();

        UJArray array = param.GetUJArray("data");

        //cityid 排序id  id
        Dictionary<long, PlayerDetailData> tmpDict = new Dictionary<
            long, PlayerDetailData>();

        // Keying by CityId drops repeated cities: when two entries share a city id, the later one
        // overwrites the earlier one in the dictionary.
        for (int i = 0; i < array.Size(); i++)
        {
            PlayerDetailData pdd = new PlayerDetailData();
            pdd.LoadFromUJObject(array.GetUJObject(i));
            tmpDict[pdd.CityId] = pdd;
        }

        List<PlayerDetailData> tmp = new List<PlayerDetailData>();
        foreach (PlayerDetailData pdd in tmpDict.Values)
        {
            tmp.Add(pdd);
        }

        // The first four records enumerated from the dictionary go to list 1 and the rest go to
        // list 2: six distinct cities give counts of 4 and 2, and three give 3 and 0.
        for (int i = 0; i < tmp.Count; i++)
        {
            if (i < 4)
            {
                underAtkList1.Add(tmp[i]);
            }
            else
            {
                underAtkList2.Add(tmp[i]);
            }
        }
    }

    public List<PlayerDetailData> UnderAtkList1
    {
        get
        {
            return underAtkList1;
        }
    }

    public List<PlayerDetailData> UnderAtkList2
    {
        get
        {
            return underAtkList2;
        }
    }

    public int GetUnderAtkList1Count()
    {
        return underAtkList1.Count;
    }

    public int GetUnderAtkList2Count()
    {
        return underAtkList2.Count;
    }

    /// <summary>
    /// List 2 only receives records after list 1 holds four, so an empty list 1 also means list 2
    /// is empty.
    /// </summary>
    public bool HasUnderAtkEnemyEmpty()
    {
        return GetUnderAtkList1Count() == 0;
    }

    public bool HasUnderAtkList2Empty()
    {
        return GetUnderAtkList2Count() == 0;
    }
}
