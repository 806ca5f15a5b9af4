/*
 * Four ranking row types are filled from server data: league rows, player rows, PvP rows and Sgame
 * rows. Each LoadFromUJObject copies flat keys of a UJObject into private fields with no checks,
 * and properties expose them. Setter coverage differs by type. League and player rows let list
 * code edit names, ids and scores after loading. PvP rows can only change their league name, and
 * Sgame rows are fully read-only.
 */
using UnityEngine;
using SelveLix.Data;

/// <summary>
/// Row for one league; every property except LeaHonour has a setter, so only the "leahonor" value
/// stays as loaded.
/// </summary>
public class LeagueRankItemData {
    int id;
    int sort;
    long leagueId;
    string leagueName;
    string adminName;
    int fame;
    int leaHonour;

    public LeagueRankItemData() {
    }

    public void LoadFromUJObject(UJObject param)
    {
        // Id comes from "id" and the display order from "sort"; both are plain ints with no range
        // check.
        id = param.GetInt("id");
        sort = param.GetInt("sort");
        leagueId = param.GetLong("lid");
        leagueName = param.GetUtfString("lname");
        adminName = param.GetUtfString("admname");
        fame = param.GetInt("fame");
        leaHonour = param.GetInt("leahonor");
    }

    public string AdminName {
        get {
            return adminName;
        }
        set {
            adminName = value;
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

    public int Id {
        get {
            return id;
        }
        set {
            id = value;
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

    public string LeagueName {
        get {
            return leagueName;
        }
        set {
            leagueName = value;
        }
    }

    public int Sort {
        get {
            return sort;
        }
        set {
            sort = value;
        }
    }

    public int LeaHonour {
        get {
            return leaHonour;
        }
    }
}


/// <summary>
/// Player row; fame and honour come from separate keys, "fame" and "honour", and only Position and
/// Honour lack setters.
/// </summary>
public class PlayerRankItemData {
    int id;
    long cityId;
    string cityName;
    int level;
    /// <summary>
    /// 荣耀
    /// </summary>
    int fame;

    /// <summary>
    /// 联盟荣耀
    /// </summary>
    int honour;
    string position;
    string leagueName;

    public PlayerRankItemData() {
    }

    public void LoadFromUJObject(UJObject param)
    {
        // Unlike the PvP and Sgame rows, this one also reads "pos" and "honour" but no time.
        id = param.GetInt("id");
        cityId = param.GetLong("cid");
        cityName = param.GetUtfString("name");
        level = param.GetInt("level");
        fame = param.GetInt("fame");
        honour = param.GetInt("honour");
        position = param.GetUtfString("pos");
        leagueName = param.GetUtfString("lname");
    }

    public long CityId {
        get {
            return cityId;
        }
        set {
            cityId = value;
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

    public int Fame {
        get {
            return fame;
        }
        set {
            fame = value;
        }
    }

    public int Id {
        get {
            return id;
        }
        set {
            id = value;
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

    /// <summary>
    /// Position has no setter, so it keeps the "pos" text from the last load.
    /// </summary>
    public string Position {
        get {
            return position;
        }
    }

    public string LeagueName {
        get {
            return leagueName;
        }
        set {
            leagueName = value;
        }
    }

    /// <summary>
    /// 联盟荣耀
    /// </summary>
    public int Honour
    {
        get
        {
            return honour;
        }
    }
}

/// <summary>
/// PvP row with win and lose counts; every property except LeagueName is read-only after loading.
/// </summary>
public class PvpRankItemData {
    int id;
    long cityId;
    string cityName;
    int level;
    long rankTime;
    int winCount;
    int loseCount;
    string leagueName;

    public PvpRankItemData() {
    }

    public void LoadFromUJObject(UJObject param)
    {
        id = param.GetInt("id");
        cityId = param.GetLong("cid");
        cityName = param.GetUtfString("name");
        level = param.GetInt("level");
        // RankTime is read from the "cretim" key, the same key SgameRankItemData uses for its own
        // RankTime.
        rankTime = param.GetLong("cretim");
        winCount = param.GetInt("win");
        loseCount = param.GetInt("lose");
        leagueName = param.GetUtfString("lname");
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

    public int Id {
        get {
            return id;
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

    public long RankTime {
        get {
            return rankTime;
        }
    }

    public int WinCount {
        get {
            return winCount;
        }
    }

    public string LeagueName {
        get {
            return leagueName;
        }
        set {
            leagueName = value;
        }
    }
}

/// <summary>
/// Sgame row with a point score instead of win and lose counts, and no league name; none of its
/// properties has a setter.
/// </summary>
public class SgameRankItemData {
    int id;
    long cityId;
    string cityName;
    int level;
    int point;
    long rankTime;

    public SgameRankItemData() {
    }

    public void LoadFromUJObject(UJObject param)
    {
        id = param.GetInt("id");
        cityId = param.GetLong("cid");
        cityName = param.GetUtfString("name");
        level = param.GetInt("level");
        // point is read as an int and rankTime as a long, matching the other rows' use of GetLong
        // for times.
        point = param.GetInt("point");
        rankTime = param.GetLong("cretim");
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

    public int Id {
        get {
            return id;
        }
    }

    public int Level {
        get {
            return level;
        }
    }

    public int Point {
        get {
            return point;
        }
    }

    public long RankTime {
        get {
            return rankTime;
        }
    }
}
