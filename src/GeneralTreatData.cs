/*
 * Holds one general's treatment entry, filled from a server object by LoadFromUJObject and exposed
 * read-only afterwards. There are no setters, so only another load changes it.
 */
using SelveLix.Data;

/// <summary>
/// 单个将领的治疗数据
/// </summary>
public class GeneralTreatData
{
	//ID
	private int id;
	//等级
	private int level;
	
	//结束时间
	private long endTime;
	
	private string name;
	//当前血量
	private int curHp;
	//血量上限
	private int maxHp;
	
	public GeneralTreatData()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		id = param.GetInt("id");
		endTime = param.GetLong("endtime");
		name = param.GetUtfString("name");
		level = param.GetInt("level");
		// Current and maximum HP come from the "currhp" and "hplim" keys; nothing here checks that
		// CurHp stays at or below MaxHp.
		curHp = param.GetInt("currhp");
		maxHp = param.GetInt("hplim");
	}
	
	public int CurHp {
		get {
			return curHp;
		}
	}
	
	public int Id {
		get {
			return id;
		}
	}
	
	public int Level {
		get {
			return level;
		}
	}
	
	public int MaxHp {
		get {
			return maxHp;
		}
	}
	
	public string Name
	{
		get
		{
			return name;
		}
	}
	
	public long EndTime
	{
		get
		{
			return endTime;
		}
	}
}
