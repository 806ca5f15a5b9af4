/*
 * Holds one side of a battle report. LoadFromUJObject reads the general's name, avatar, level and
 * hit points plus a city name, and builds a ReportArmy for each entry of the army array.
 * BattleReport keeps these in its expPlList and finds one by Camp.
 */
using System;
using System.Collections.Generic;
using SelveLix.Data;

[Serializable]
public class ExpPlayer
{
    public long id;
    /// <summary>
    /// Filled from the faction key and matched by BattleReport.GetExpPlayerByCamp.
    /// </summary>
    public int camp;
    public string playerName;
    public string cityName;
    public int genralLevel;
    public string generalName;
    public int generalAvatar;
    public int generalHpNow;
    public int generalHpMax;
    public string area;
    public List<ReportArmy> armyList;

    public string Area
    {
        get
        {
            return area;
        }

        set
        {
            area = value;
        }
    }

    /// <summary>
    /// playerName and area are not read here, so they keep whatever was assigned directly or
    /// through Area; armyList is rebuilt on each call and is empty when the army array is absent.
    /// </summary>
    public void LoadFromUJObject(UJObject param)
    {
        this.id = param.GetLong("id");
        this.camp = param.GetInt("faction");
        this.cityName = param.GetUtfString("name");
        this.generalName = param.GetUtfString("gennam");
        this.generalAvatar = param.GetInt("avata");
        this.genralLevel = param.GetInt("level");
        this.generalHpMax = param.GetInt("hplim");
        this.generalHpNow = param.GetInt("currhp");
        this.armyList = new List<ReportArmy>();
        UJArray ja = param.GetUJArray("army");
        if (ja != null)
        {
            int length = ja.Size();
            for (int k = 0; k < length; k++)
            {
                UJObject army = ja.GetUJObject(k);
                ReportArmy reporation = new ReportArmy();
                reporation.LoadFromUJObject(army);
                this.armyList.Add(reporation);
            }
        }
    }

    public List<ReportArmy> ArmyList
    {
        get { return this.armyList; }
    }

    public int Camp
    {
        get { return this.camp; }
    }

    public string CityName
    {
        get { return this.cityName; }
    }

    public int GeneralAvatar
    {
        get { return this.generalAvatar; }
    }

    public string GeneralName
    {
        get { return this.generalName; }
    }

    public long Id
    {
        get { return this.id; }
    }

    public string PlayerName
    {
        get { return this.playerName; }
    }
}
