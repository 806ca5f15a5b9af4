/*
 * Holds a league's resource stock and per-resource capacity, filled from a server object by
 * LoadFromUJObject through public fields.
 */
using SelveLix.Data;
public class LeagueResource
{
	//联盟id
	public long leagueId;
	//银币
	public int goldAmount;
	//食物
	public int foodAmount;
	//木头
	public int woodAmount;
	//石头
	public int stoneAmount;
	//铁
	public int ironAmount;
	//代币
	public int cashAmount;
	
	/// <summary>
	/// Each capacity pairs with the amount above it; cashAmount has no capacity and is not set by
	/// the loader.
	/// </summary>
	public int goldCapacity;
	public int foodCapacity;
	public int woodCapacity;
	public int stoneCapacity;
	public int ironCapacity;
	
	public LeagueResource ()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		leagueId = param.GetLong("leaid");
		goldAmount = param.GetInt("gold");
		foodAmount = param.GetInt("food");
		woodAmount = param.GetInt("wood");
		stoneAmount = param.GetInt("stone");
		ironAmount = param.GetInt("iron");
		
		goldCapacity = param.GetInt("gocap");
		foodCapacity = param.GetInt("focap");
		woodCapacity = param.GetInt("wocap");
		stoneCapacity = param.GetInt("stcap");
		ironCapacity = param.GetInt("ircap");
	}
}
