/*
 * Holds one league's row in a conquest ranking, read by LoadFromUJObject from the "con"-prefixed
 * keys plus "honor", and editable through setters.
 */
using SelveLix.Data;
/// <summary>
/// 联盟排行榜单个联盟数据，先还用的是简略表
/// </summary>
public class LeagueConquerListItemData
{
	//联盟Id
	private long leagueId;
	//联盟名
	private string leagueName;
	//联盟征服值
	private int conquerValue;
	//联盟荣誉
	private int honor;

	public LeagueConquerListItemData()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		leagueId = param.GetLong("conlid");
    	leagueName = param.GetUtfString("conname");
    	// The conquest value comes from "conpoint", while honor uses the plain "honor" key.
    	conquerValue = param.GetInt("conpoint");
    	honor = param.GetInt("honor");
	}

	public int ConquerValue {
		get {
			return conquerValue;
		}
		set {
			conquerValue = value;
		}
	}

	public long LeagueId {
		get {
			return leagueId;
		}
		set {
			leagueId = value;
		}
	}

	public int Honor {
		get {
			return honor;
		}
		set {
			honor = value;
		}
	}

	public string LeagueName {
		get {
			return leagueName;
		}
		set {
			leagueName = value;
		}
	}
}
