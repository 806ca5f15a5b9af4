/*
 * Carries the city details shown for a garrison entry: name, level, position name, team name, city
 * id and avatar. LoadFromUJObject fills them from the 'cityinfo' object that
 * CityGarrisonContentData passes in. All six values have setters and can be edited after loading.
 */
using UnityEngine;
using SelveLix.Data;

public class CityGarrisonCityInfoData
{

    // attribute
    private string cityName; // "name": 64, ut字符格式
    private int level; // "level": 14,
    private string posName; // "posname": 15, ut字符
    private string teamName; // "leaname": 15,联盟ut字符
    private long cityId;
    private int avatar;

    //method

    public CityGarrisonCityInfoData()
    {

    }

    public void LoadFromUJObject(UJObject param)
    {
        this.cityName = param.GetUtfString("name");
        this.level = param.GetInt("level");
        this.posName = param.GetUtfString("posname");
        this.teamName = param.GetUtfString("leaname");
        // The city id is a long, matching the long city ids that CityInfo and CityResourceData
        // use.
        cityId = param.GetLong("cityid");
        avatar = param.GetInt("avatar");
    }
    public int Avatar
    {
        get { return avatar; }
        set { avatar = value; }
    }
    public long CityId 
    { 
        get { return cityId; } 
        set { cityId = value; }
    }
    public string CityName
    {
        get { return cityName; }
        set { cityName = value; }
    }
    public int Level
    {
        get { return level; }
        set { level = value; }
    }
    public string PosName
    {
        get { return posName; }
        set { posName = value; }
    }
    public string TeamName
    {
        get { return teamName; }
        set { teamName = value; }
    }
}
