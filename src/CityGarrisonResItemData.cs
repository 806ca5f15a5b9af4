/*
 * Holds one resource row for a city garrison: a display id, a resource item id, and today's and
 * total amounts. LoadFromUJObject fills all four from the keys disid, itemid, today and total, and
 * the public setters let callers change them afterwards.
 */
using SelveLix.Data;
using UnityEngine;

public class CityGarrisonResItemData
{
    private int displayId;

    private int resId;

    private int todayRes;

    private int totalRes;

    public CityGarrisonResItemData()
    {
    }
    /// <summary>
    /// Each call overwrites all four fields, so a reused instance shows only the most recent
    /// object's values.
    /// </summary>
    public void LoadFromUJObject(UJObject param)
    {
        this.displayId = param.GetInt("disid");
        this.resId = param.GetInt("itemid");
        this.todayRes = param.GetInt("today");
        this.totalRes = param.GetInt("total");
    }
    public int DisplayId
    {
        get
        {
            return this.displayId;
        }
        set
        {
            this.displayId = value;
        }
    }
    
    public int ResId
    {
        get
        {
            return this.resId;
        }
        set
        {
            this.resId = value;
        }
    }

    public int TodayRes
    {
        get
        {
            return this.todayRes;
        }
        set
        {
            this.todayRes = value;
        }
    }

    public int TotalRes
    {
        get
        {
            return this.totalRes;
        }
        set
        {
            this.totalRes = value;
        }
    }
}
