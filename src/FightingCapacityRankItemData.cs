/*
 * Holds one row of the fighting-capacity ranking as read from a server object. LoadFromUJObject
 * fills every field from fixed keys, and properties expose them. Position and Honour have no
 * setter, so only another LoadFromUJObject call changes them.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;

public class FightingCapacityRankItemData
{
	private int id;
    private long cityId;
	private string cityName;
	private int generalFighting;
	private int fighting;
    private int honour;
    private string position;
    private string generalName;
	
	/// <summary>
	/// Each key is read with the typed getter that matches its field: cid as long, name, pos and
	/// gname as UTF strings, and id, gfighting, fighting and honour as ints. Each call overwrites
	/// the whole row.
	/// </summary>
	public void LoadFromUJObject(UJObject param)
	{
        id = param.GetInt("id");
		cityId = param.GetLong("cid");
		cityName = param.GetUtfString("name");
		generalFighting = param.GetInt("gfighting");
		fighting = param.GetInt("fighting");
        honour = param.GetInt("honour");
        position = param.GetUtfString("pos");
        generalName = param.GetUtfString("gname");
	}
	
	public long CityId
	{
		get
		{
			return cityId;
		}
		set
		{
			cityId = value;
		}
	}
	
	public string CityName
	{
		get
		{
			return cityName;
		}
		set
		{
			cityName = value;
		}
	}
	
	public int Fighting
	{
		get
		{
			return fighting;
		}
		set
		{
			fighting = value;
		}
	}

    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    public int GeneralFighting
    {
        get
        {
            return generalFighting;
        }
        set
        {
            generalFighting = value;
        }
    }

    public string Position
    {
        get { return position; }
    }

    public string GeneralName
    {
        get
        {
            return generalName;
        }
        set
        {
            generalName = value;
        }
    }

    public int Honour
    {
        get { return honour; }
    }
}
