/*
 * Holds one battlefield's status, loaded in a single LoadFromUJObject call; it keeps the server's
 * current time next to the start and finish times, all as the long values the payload sends.
 */
using SelveLix.Data;


/// <summary>
/// 战斗状态信息
/// </summary>
public class BattleState
{
    //战场编号
    private long battleId;
    //战斗状态
    private int state;
    /// <summary>   
    /// 发起战斗方名称
    /// </summary>
    private string offenseName;
    /// <summary>
    /// 服务器当前时间
    /// </summary>
    private long currentTime;
    /// <summary>
    /// 该战场开始时间
    /// </summary>
    private long startTime;
    /// <summary>
    /// 该战场结束时间
    /// </summary>
    private long finishTime;


    public BattleState()
    {

    }

    /// <summary>
    /// 从数据中解析战场信息
    /// </summary>
    /// <param name="param"></param>
    public void LoadFromUJObject(UJObject param)
    {
        this.battleId = param.GetLong("bid");
        this.state = param.GetInt("batstate");
        this.currentTime = param.GetLong("curtime");
        this.startTime = param.GetLong("begtime");
        this.finishTime = param.GetLong("endtime");
        this.offenseName = param.GetUtfString("attname");
    }

    /// <summary>
    /// State and BattleId are the only settable members, so callers can update them locally without
    /// reloading; the other values change only by calling LoadFromUJObject again.
    /// </summary>
    public int State
    {
        get { return this.state; }
        set { this.state = value; }
    }

    public long BattleId
    {
        get { return this.battleId; }
        set { this.battleId = value; }
    }

    public string OffenseName
    {
        get { return this.offenseName; }
    }

    public long FinishTime
    {
        get { return this.finishTime; }
    }
	
	public long CurrentTime
    {
        get { return this.currentTime; }
    }
	
	public long StartTime
    {
        get { return this.startTime; }
    }
}
