/*
 * Holds one page of slave info entries. Each SlaveInfoItemData carries a city name, a leader name
 * stored as armyGroupName, a gaid and a city flag. SlaveInfoListData pairs the entries with the
 * page number and the "sum" value. Every property has a setter, so callers can change a page after
 * loading.
 */
using System.Collections.Generic;
using SelveLix.Data;
using UnityEngine;

public class SlaveInfoItemData
{
    private string cityName;
    private string armyGroupName;
    private long gaid;
    private int cityFlag;
    public SlaveInfoItemData()
    {
    }
    public void LoadFromUJObject(UJObject param)
    {
        this.cityName = param.GetUtfString("citname");
        this.armyGroupName = param.GetUtfString("leaname");
        this.gaid = param.GetLong("gaid");
        this.cityFlag = param.GetInt("flag");
    }

    public string ArmyGroupName
    {
        get
        {
            return this.armyGroupName;
        }
        set
        {
            this.armyGroupName = value;
        }
    }
    public int CityFlag
    {
        get
        {
            return this.cityFlag;
        }
        set
        {
            this.cityFlag = value;
        }
    }

    public string CityName
    {
        get
        {
            return this.cityName;
        }
        set
        {
            this.cityName = value;
        }
    }
    
    public long Gaid
    {
        get
        {
            return this.gaid;
        }
        set
        {
            this.gaid = value;
        }
    }
    
}

public class SlaveInfoListData
{
    private List<SlaveInfoItemData> slaveItemDatas;

    private int pageNo;

    private int pageSum;

    public SlaveInfoListData()
    {
    }

    public void LoadFromUJObject(UJObject param)
    {
        this.pageNo = param.GetInt("page");
        // "sum" is stored as given; this code does not check it against the number of entries or
        // the page number.
        this.pageSum = param.GetInt("sum");
        UJArray array = param.GetUJArray("data");
        // The "data" array must be present; an empty one gives an empty list.
        int count = array.Size();
        // Each load builds a new list, so a list obtained earlier from SlaveItemDatas is not
        // changed by a reload.
        this.slaveItemDatas = new List<SlaveInfoItemData>();
        for (int i = 0; i < count; i ++)
        {
            SlaveInfoItemData tmpData = new SlaveInfoItemData();
            tmpData.LoadFromUJObject(array.GetUJObject(i));
            this.slaveItemDatas.Add(tmpData);
        }
    }

    public int PageNo
    {
        get
        {
            return this.pageNo;
        }
        set
        {
            this.pageNo = value;
        }
    }
    
    public int PageSum
    {
        get
        {
            return this.pageSum;
        }
        set
        {
            this.pageSum = value;
        }
    }


    public List<SlaveInfoItemData> SlaveItemDatas
    {
        get
        {
            return this.slaveItemDatas;
        }
        set
        {
            this.slaveItemDatas = value;
        }
    }
}
