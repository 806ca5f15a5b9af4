/*
 * Holds the detail view of one city, loaded from a server object whose fields depend on the city
 * type. LoadFromUJObject reads the common fields first. It then reads either the NPC description
 * or the player level, sign and online state, and finally the garrison details and the list of
 * allowed commands. The two string properties turn state ints into localized text.
 */
using System.Collections.Generic;
using SelveLix.Data;

/// <summary>
/// 城市详细数据
/// </summary>
public class LeagueCityDetail
{
	//联盟城市Id
	public long id;
	//城市ID
	public long cityId;
	//卫冕武将的个数
	public int posNum;
	//城市名
	public string name;
	//类型
	public int type;
    public static readonly int PLAYER_CITY = 1;
    public static readonly int NPC_CITY = 2;
	//描述。只有NPC城市才有这个描述
	public string desc;
	//玩家城市等级
	public int level;
	//城市状态。 1-闲置 2-防御 3-采集 4-突击
	public int cityState;
	//在线状态
	public int online;
	//签名
	public string sign;
	//驻守武将ID
	public long garrId;
	//驻守武将名字
	public string garrisonUserName;
	//驻守武将id
	public long garrisonUserId;
	
	//驻守武将联盟Id
	public long garrisonLeagueId;
	//驻守武将联盟名字
	public string garrisonLeagueName;
	// 可以的操作的列表
	public List<int> cmdList;
	
	public LeagueCityDetail ()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		id = param.GetLong("id");
		name = param.GetUtfString("name");
		cityId = param.GetLong("cid");
		type = param.GetInt("type");
		posNum = param.GetInt("posnum");
		cityState = param.GetInt("citst");
        

		// Fields for the other type are left untouched, so a type that is neither 1 nor 2 reads
		// none of desc, level, sign or online.
		if(NPC_CITY == type)
		{
			desc = param.GetUtfString("desc");
		}
		
		if(PLAYER_CITY == type)
		{
			level = param.GetInt("level");
			sign = param.GetUtfString("sign");
			online = param.GetInt("online");
		}
		
		garrId = param.GetLong("garrid");
		garrisonUserId = param.GetLong("garuid");
		garrisonUserName = param.GetUtfString("garuname");
		garrisonLeagueId = param.GetLong("garlid");
		garrisonLeagueName = param.GetUtfString("garlname");
		// cmdList is rebuilt from scratch on each load and keeps the array's order.
		cmdList = new List<int>();
		UJArray cmdArray = param.GetUJArray("cmdary");
		for(int i = 0; i < cmdArray.Size();i ++)
		{
			cmdList.Add(cmdArray.GetInt(i));
		}
	}

	//城市状态
	public string CityStateStr
	{
		get
		{
			// The key is built by appending the raw state, e.g. cityState 2 looks up
			// "city.state.2"; OnlineStr builds its key the same way.
			return I18NManager.Instance.GetProp("city.state." + cityState);
		}
	}

	public string OnlineStr
	{
		get
		{
			return I18NManager.Instance.GetProp("online.state." + online);
		}
	}
}
