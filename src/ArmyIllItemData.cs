/*
 * Describes one wounded army entry in the healing list, read from a UJObject by LoadFromUJObject
 * and exposed only through getters, so its values change only by reloading.
 */
using System;
using SelveLix.Data;

public class ArmyIllItemData
{
    // ID
    private long armyId;
    public long ArmyId
    {
        get { return armyId; }
    }
    //模版ID
    private int prototypeId;
    public int PrototypeId
    {
        get { return prototypeId; }
    }
    // 名称
    private string armyName;
    public string ArmyName
    {
        get { return armyName; }
    }
    //类型
    private int type;
    public int Type
    {
        get { return type; }
    }
    // 伤兵
    private int wounded;
    public int Wounded
    {
        get { return wounded; }
    }
    // 需要金子
    private int costGold;
    public int CostGold
    {
        get { return costGold; }
    }


    /// <summary>
    /// ArmyIllContentData calls this for each element of its data array; the per-entry cost read
    /// here is separate from the total that the container reads.
    /// </summary>
    public void LoadFromUJObject(UJObject param)
    {
        armyId = param.GetLong("aid");
        prototypeId = param.GetInt("proid");
        armyName = param.GetUtfString("name");
        type = param.GetInt("type");
        wounded = param.GetInt("wounded");
        costGold = param.GetInt("cost");
    }
}
