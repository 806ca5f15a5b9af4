/*
 * Holds one entry of a building's army training queue. LoadFromUJObject fills every field from a
 * UJObject, and the values are then read through getter-only properties, so a fresh instance holds
 * default values until that call.
 */
using SelveLix.Data;

/// <summary>
/// 军队训练队列数据
/// </summary>
public class ArmyDiscipline
{
    /// <summary>
    /// State holds one of these codes as read in LoadFromUJObject; the shown values are 0, 1 and 3,
    /// so comparisons should use the constants rather than an assumed sequence.
    /// </summary>
    public const int ST_WAIT = 0; // 等待训练
    public const int ST_DISP = 1; // 正在训练
    public const int ST_FINISH = 3; // 训练完成

    // 唯一ID
    private long id;
    public long Id
    {
        get { return id; }
    }
    // 该队列所属建筑ID
    private long buildingId;
    public long BuildingId
    {
        get { return buildingId; }
    }
    // 军队模板ID
    private int armyPrototypeId;
    public int ArmyPrototypeId
    {
        get { return armyPrototypeId; }
    }
    // 军队名称
    private string armyName;
    public string ArmyName
    {
        get { return armyName; }
    }
    // 军队编制数量
    private int count;
    public int Count
    {
        get { return count; }
    }
    // 队列结束时间
    private long finishTime;
    public long FinishTime
    {
        get { return finishTime; }
    }
    // 3训练完成 1正在训练 0等待训练
    private int state;
    public int State
    {
        get { return state; }
    }

    private int needTime;
    /// <summary>
    /// 只用于队列中排在最前面的军队信息，仅用于表示训练需要的总时间
    /// </summary>
    public int NeedTime
    {
        get { return needTime; }
    }

    public ArmyDiscipline()
    {

    }

    /// <summary>
    /// Overwrites every field from the given object's keys; an instance is built with the empty
    /// constructor and then loaded, and loading again replaces all values.
    /// </summary>
    public void LoadFromUJObject(UJObject param)
    {
        this.id = param.GetLong("id");
        this.buildingId = param.GetLong("bid");
        this.armyPrototypeId = param.GetInt("proid");
        this.armyName = param.GetUtfString("name");
        this.count = param.GetInt("count");
        this.needTime = param.GetInt("needtime");
        this.finishTime = param.GetLong("fintime");
        this.state = param.GetInt("distate");
    }
}
