/*
 * Holds a player's profile, league membership, VIP entries and server switches, all filled from
 * one UJObject by LoadFromUJObject. Top-level keys give the name, avatar, fame, position, city and
 * level limits. The nested "data" object gives the city level, honors, league details and a
 * ranking object. "vipdate" gives the VIP list, and "serverconfig" gives the switches and
 * settings; its vip flag is also written to ScopeHolder.attr. Several fields have setters, so
 * other code can update the player after loading. BattleId and State are not loaded here.
 */
using System;
using System.Collections.Generic;
using SelveLix;
using SelveLix.Data;



public class PlayerInfo
{
	/// <summary>
	/// This is public, static and mutable, and nothing in this class reads it.
	/// </summary>
	public static int BATTLE = 1;

	private string name;
	private int avatar;
	private int fame;
	private int position;
	private string positionName;
	private long cityId;
	/// <summary>
	/// Starts at 1, but LoadFromUJObject overwrites it from "hardmode_rlevel" on every load.
	/// </summary>
	private int hardLevelLimit = 1;
	private int selfHonor;
	private int leagueHonor;
	private int leagueLevel;
	private int leaguePost;
	private int pvpLimitLevel;
	private long leagueDismissLockEnd;
	private long leagueQuitLockEnd;


	private long battleId;
	private int state;
	private long leagueId;
	private string leagueName;
	private List<ShopVipItemData> vipList;
	private int updateCityNameCostCash;
	private int generalFigterCap;
	private int cityLevel;
	private int vip;
	private int switch1;
	private int switch2;
	private int switch3;
	public string blacklist;
	public float pvpNetSyncInterval;
	private int seekGeneralgxPirationTime;
	private int leagueLevelRestriction;
	private HeroRankMineData mineRank;
	public void LoadFromUJObject(UJObject param)
	{
		this.name = param.GetUtfString("name");
		this.avatar = param.GetInt("avatar");
		this.fame = param.GetInt("fame");
		this.position = param.GetInt("posid");
		this.positionName = param.GetUtfString("posname");
		this.cityId = param.GetLong("cid");
		pvpLimitLevel = param.GetInt("pvplevel");
		hardLevelLimit = param.GetInt("hardmode_rlevel");

		// When "data" is absent, the city level, honors, league fields and MineRank keep their
		// earlier values, or their defaults on a new instance.
		UJObject playerUjObj = param.GetUJObject("data");
		if(playerUjObj == null)
		{
			Debug.Log("playerUjObj == null");
		}
		// The null case is logged; the reads below run only when playerUjObj is present.
		else
		{
			cityLevel = playerUjObj.GetInt("level");
			selfHonor = playerUjObj.GetInt("honor");
			leagueHonor = playerUjObj.GetInt("leahonor");
			leagueLevel = playerUjObj.GetInt("lealevel");
			leaguePost = playerUjObj.GetInt("leapost");
			leagueId = playerUjObj.GetLong("leaid");
			leagueName = playerUjObj.GetUtfString("leaname");
			// MineRank is replaced with a fresh object on each load that has "data".
			mineRank = new HeroRankMineData();
			mineRank.LoadFromUJObject(playerUjObj.GetUJObject("ranking"));
		}
		UJArray vips = param.GetUJArray("vipdate");
		// The VIP list is rebuilt on every load, so it is empty rather than null when "vipdate" is
		// missing.
		vipList = new List<ShopVipItemData>();
		if (vips != null)
		{
			for (int i = 0; i < vips.Size(); i++)
			{
				ShopVipItemData vip = new ShopVipItemData();
				vip.LoadFromUJObject(vips.GetUJObject(i));
				vipList.Add(vip);
			}
		}

		UJObject serverconfig = param.GetUJObject("serverconfig");
		// Without "serverconfig", the vip flag, switches, league level restriction, blacklist and
		// sync interval keep their earlier values.
		if (serverconfig != null)
		{

			vip = serverconfig.GetInt("vip");
			// Also publishes the vip value under "vipOpen" in ScopeHolder.attr, a store outside
			// this object. This side effect happens only when "serverconfig" is present.
			ScopeHolder.attr["vipOpen"] = vip;
			switch1 = serverconfig.GetInt("switch1");
			switch2 = serverconfig.GetInt("switch2");
			switch3 = serverconfig.GetInt("switch3");
			leagueLevelRestriction = serverconfig.GetInt("leaguelevel");
			blacklist = serverconfig.GetUtfString("blacklist");
			pvpNetSyncInterval = serverconfig.GetFloat("pvpsyncinterval");
		}
		leagueDismissLockEnd = param.GetLong("leadismisslockend");
		leagueQuitLockEnd = param.GetLong("leaquitlockend");
		updateCityNameCostCash = param.GetInt("updatecityname");
		generalFigterCap = param.GetInt("generalfigcap");
		seekGeneralgxPirationTime = param.GetInt("seekgeneralgxpirationtime");
	}

	/// <summary>
	/// Does the same as the Name setter.
	/// </summary>
	public void UpdatePlayerName(string name)
	{
		this.name = name;
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public int Avatar
	{
		get
		{
			return avatar;
		}
		set
		{
			avatar = value;
		}
	}

	public int Fame
	{
		get
		{
			return fame;
		}
	}

	public long LeagueId
	{
		get
		{
			return leagueId;
		}
		set
		{
			leagueId = value;
		}
	}

	public int Position
	{
		get
		{
			return position;
		}
	}

	public string PositionName
	{
		get
		{
			return positionName;
		}
	}

	public string LeagueName
	{
		get
		{
			return leagueName;
		}
	}


	public long CityId
	{
		get
		{
			return cityId;
		}
	}

	public int HardLevelLimit
	{
		get
		{
			return hardLevelLimit;
		}
	}

	public long BattleId
	{
		get
		{
			return battleId;
		}
		set
		{
			battleId = value;
		}
	}

	public int State
	{
		get
		{
			return state;
		}
		set
		{
			state = value;
		}
	}
	/// <summary>
	/// A league id of zero or below counts as having no league.
	/// </summary>
	public bool HasLeague()
	{
		return leagueId > 0;
	}

	public List<ShopVipItemData> VipList
	{
		get
		{
			return vipList;
		}
	}
	/// <summary>
	/// Returns true whenever the VIP list holds at least one entry. The contents of the entries,
	/// such as their dates, are not checked.
	/// </summary>
	public bool IsPlayerIsVIP()
	{
		if (vipList == null) return false;
		if (vipList.Count <= 0) return false;
		return true;
	}

	public int UpdateCityNameCostCash
	{
		get
		{
			return updateCityNameCostCash;
		}
	}

	public int GeneralFigterCap
	{
		get
		{
			return generalFigterCap;
		}
	}

	public int Switch1 { get => switch1; }
	public int Switch2 { get => switch2; }
	public int Switch3 { get => switch3; }
	public int SeekGeneralgxPirationTime { get => seekGeneralgxPirationTime; }
	public int LeagueLevelRestriction { get => leagueLevelRestriction; }

	public int CityLevel
	{
		get
		{
			return cityLevel;
		}
	}

	public int LeagueHonor
	{
		get
		{
			return leagueHonor;
		}
		set
		{
			leagueHonor = value;
		}
	}

	public int LeagueLevel
	{
		get
		{
			return leagueLevel;
		}
		set
		{
			leagueLevel = value;
		}
	}

	public int LeaguePost
	{
		get
		{
			return leaguePost;
		}
		set
		{
			leaguePost = value;
		}
	}

	public HeroRankMineData MineRank
	{
		get
		{
			return mineRank;
		}
		set
		{
			mineRank = value;
		}
	}

	public int SelfHonor
	{
		get
		{
			return selfHonor;
		}
		set
		{
			selfHonor = value;
		}
	}

	public int PvpLimitLevel
	{
		get
		{
			return pvpLimitLevel;
		}
	}

	public long LeagueDismissLockEnd
	{
		get
		{
			return leagueDismissLockEnd;
		}
		set
		{
			leagueDismissLockEnd = value;
		}
	}

	public long LeagueQuitLockEnd
	{
		get
		{
			return leagueQuitLockEnd;
		}
		set
		{
			leagueQuitLockEnd = value;
		}
	}
}
