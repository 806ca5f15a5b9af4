/*
 * Holds one league event entry read from a server object. Its properties are read-only, so only a
 * new LoadFromUJObject call changes it.
 */
using SelveLix.Data;
/// <summary>
/// 最近发生的联盟
/// </summary>
public class LeagueManageEventListItemData
{
	private long id;
	//内容
	private string message;
	//事件类型
	private int eveType;
	//时间
	private long genTime;

	public LeagueManageEventListItemData()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		id = param.GetLong("id");
		// The event text comes from the "detail" key and its time from "time", as a long.
		eveType = param.GetInt("type");
		message = param.GetUtfString("detail");
		genTime = param.GetLong("time");
	}

	public int EveType {
		get {
			return eveType;
		}
	}
	
	public long GenTime {
		get {
			return genTime;
		}
	}

	public long Id {
		get {
			return id;
		}
	}

	public string Message {
		get {
			return message;
		}
	}
}
