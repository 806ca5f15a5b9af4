/*
 * Wraps a wounded-troops payload: LoadFromUJObject reads the gold total, then builds one
 * ArmyIllItemData per element of the data array, keeping the array's order.
 */
using SelveLix.Data;

public class ArmyIllContentData
{

    // 治疗消耗金币合计
    private int totalCost;
    public int TotalCost
    {
        get { return totalCost; }
    }

    private ArmyIllItemData[] armyIllDatas;
    public ArmyIllItemData[] ArmyIllDatas
    {
        get { return armyIllDatas; }
    }


    public ArmyIllContentData()
    {

    }

    public void LoadFromUJObject(UJObject param)
    {
        totalCost = param.GetInt("total");

        UJArray ujarray = param.GetUJArray("data");
        // The array is sized from the incoming array, so an empty payload gives a zero-length
        // array rather than null, which HasArmyIllDatas relies on.
        armyIllDatas = new ArmyIllItemData[ujarray.Size()];
        for (int i = 0; i < armyIllDatas.Length; i++)
        {
            armyIllDatas[i] = new ArmyIllItemData();
            armyIllDatas[i].LoadFromUJObject(ujarray.GetUJObject(i));
        }
    }

    /// <summary>
    /// 是否拥有伤者数据
    /// </summary>
    /// <returns></returns>
    public bool HasArmyIllDatas()
    {
        // armyIllDatas is null until LoadFromUJObject runs, so this must only be called after
        // loading.
        return armyIllDatas.Length != 0;
    }
}
