/*
 * Describes one loot item in a battle report, loaded from a UJObject by LoadFromUJObject.
 * BattleReport uses mainClass and displayId to decide how items are grouped, and adds the counts
 * of matching items into one instance's count field.
 */
using System;
using SelveLix.Data;

[Serializable]
public class Trophies
{
    public int itemId;
    public int mainClass;
    public int subClass;
    public int displayId;
    public String itemName;
    public int count;
    public int dropRate;
    public int level;
    public int quality;
    /// <summary>
    /// BattleReport compares mainClass with this value; items of this class are listed
    /// individually, and all others are merged by displayId.
    /// </summary>
    public static readonly int BAGITEM = 7;
    /// <summary>
    /// dropRate is not read here and keeps its default unless it is set directly.
    /// </summary>
    public void LoadFromUJObject(UJObject param)
    {
        itemId = param.GetInt("itemId");
        mainClass = param.GetInt("class");
        subClass = param.GetInt("subcla");
        displayId = param.GetInt("display");
        itemName = param.GetUtfString("name");
        count = param.GetInt("count");
        quality = param.GetInt("quality");
        level = param.GetInt("itemlv");
    }

    public int Count
    {
        get
        {
            return count;
        }
    }

    public int DisplayId
    {
        get
        {
            return displayId;
        }
    }

    public int ItemId
    {
        get
        {
            return itemId;
        }
    }

    public string ItemName
    {
        get
        {
            return itemName;
        }
    }

    public int MainClass
    {
        get
        {
            return mainClass;
        }
    }

    public int SubClass
    {
        get
        {
            return subClass;
        }
    }
}
