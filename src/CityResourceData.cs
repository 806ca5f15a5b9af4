/*
 * Snapshot of a city's resources and related counters: current amounts, production capacities,
 * action points, skill points, fame and optional truce data. One LoadFromUJObject call fills all
 * of them. Most values are read-only afterwards, but DefenceCapacity and SkillPoint have setters
 * and can change without a reload. Cash and CashAmount both return the same cash field.
 */
using UnityEngine;
using SelveLix.Data;

public class CityResourceData {

    private int goldAmount ;
    private int populationCapacity;
    private int foodAmount ;
    private int woodAmount ;
    private int stoneAmount ;
    private int ironAmount ;
    private int cashAmount;
    private long cityId;
    private int skillPoint;
    private int actPoint; // 行动力
    private int foodCapacity ; // 粮产
    private int woodCapacity ; // 木头产量
    private int ironCapacity ; // 铁产
    private int stoneCapacity ; // 石头产量
    private int defenceCapacity; // 防御
    private int generalCapacity ; // 统帅
    private int genSeekCapacity ; // 求贤
    private int dealCapacity ;    // 外交
    private int maxActPoint ; // 最大行动力
    private int fame; // 名望
	/// <summary>
	/// Null until a load carries a 'truce' object.
	/// </summary>
	private TruceData truceData; // 免战

    public CityResourceData() { }

    public void LoadFromUJObject(UJObject param) {
        
        // Read as a long, like CityInfo.Id, so the two can be compared directly.
        cityId = param.GetLong("cityid");
        goldAmount = param.GetInt("gold");
        foodAmount = param.GetInt("food");
        woodAmount = param.GetInt("wood");
        stoneAmount = param.GetInt("stone");
        ironAmount = param.GetInt("iron");
        cashAmount = param.GetInt("cash");
        skillPoint = param.GetInt("skpoint");
        // ActPoint and MaxActPoint are read separately, and nothing here keeps the current value
        // at or below the maximum.
        actPoint = param.GetInt("actpoint");
        maxActPoint = param.GetInt("maxactpoint");
        // Capacities come from short keys such as 'pocap' and 'focap', separate from the amount
        // keys above.
        populationCapacity = param.GetInt("pocap");
        foodCapacity = param.GetInt("focap");
        woodCapacity = param.GetInt("wocap");
        ironCapacity = param.GetInt("ircap");
        stoneCapacity = param.GetInt("stcap");
        defenceCapacity = param.GetInt("defcap");
        generalCapacity = param.GetInt("gencap");
        genSeekCapacity = param.GetInt("genseekcap");
        dealCapacity = param.GetInt("deacap");
        fame = param.GetInt("fame");

        // Built only when 'truce' is present; a load without it leaves truceData as it was, so on
        // a fresh instance TruceData is null.
        UJObject truceObj = param.GetUJObject("truce");
		if(truceObj != null){
			truceData = new TruceData ();
			truceData.LoadFromUJObject (truceObj);
		}
    }

    public int GoldAmount {
        get { return goldAmount; }
    }
    public int FoodAmount {
        get { return foodAmount; }
    }
    public int WoodAmount {
        get { return woodAmount; }
    }
    public int StoneAmount {
        get { return stoneAmount; }
    }
    public int IronAmount {
        get { return ironAmount; }
    }
    /// <summary>
    /// Returns the same field as CashAmount below.
    /// </summary>
    public int Cash {
		get{return cashAmount;}
    }
    public int PopulationCapacity {
        get { return populationCapacity; }
    }
    public int ActPoint {
        get { return actPoint ; }
    }

    public int CashAmount { get { return cashAmount; } }
    public long CityId { get { return cityId; } }
    public int DealCapacity { get { return dealCapacity; } }
    public int DefenceCapacity { get { return defenceCapacity; } set { defenceCapacity = value; } }
    public int FoodCapacity { get { return foodCapacity; } }
    public int GeneralCapacity { get { return generalCapacity; } }
    public int GenSeekCapacity { get { return genSeekCapacity; } }
    public int IronCapacity { get { return ironCapacity; } }
    public int StoneCapacity { get { return stoneCapacity; } }
    public int WoodCapacity { get { return woodCapacity; } }
    public int MaxActPoint { get { return maxActPoint; } }
	public TruceData TruceData{get{ return truceData; }}
    public int SkillPoint { get { return skillPoint; } set { skillPoint = value; } }
    public int Fame { get { return fame; } }
}
