/*
 * Holds what one harvest costs and what it yields in food, wood, stone, iron and silver, filled
 * from a server object by LoadFromUJObject. Costs come from the "lord"-prefixed keys and yields
 * from the bare resource keys, and every value can be rewritten afterwards through its setter.
 */
using SelveLix.Data;

/// <summary>
/// 采集数据
/// </summary>
public class HarvestData
{
	//消耗粮食
	private int costFood;
	//消耗木成
	private int costWood;
	//消耗石料
	private int costStone;
	//消耗铁矿
	private int costIron;
	//消耗银币
	private int costGold;
	
	//提供粮食
	private int provideFood;
	//提供木成
	private int provideWood;
	//提供石料
	private int provideStone;
	//提供铁矿
	private int provideIron;
	//提供银币
	private int provideGold;

	
	public HarvestData()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
        // Cost keys carry the "lord" prefix; swapping them with the bare keys below would swap
        // costs and yields.
        costFood = param.GetInt("lordfood");
        costWood = param.GetInt("lordwood");
        costStone = param.GetInt("lordstone");
        costIron = param.GetInt("lordiron");
        costGold = param.GetInt("lordgold");

        provideFood = param.GetInt("food");
        provideWood = param.GetInt("wood");
        provideStone = param.GetInt("stone");
        provideIron = param.GetInt("iron");
        provideGold = param.GetInt("gold");
    }

	public int CostFood
	{
		get
		{
			return costFood;
		}
		set
		{
			costFood = value;
		}
	}

	public int CostGold
	{
		get
		{
			return costGold;
		}
		set
		{
			costGold = value;
		}
	}

	public int CostIron
	{
		get
		{
			return costIron;
		}
		set
		{
			costIron = value;
		}
	}

	public int CostStone
	{
		get
		{
			return costStone;
		}
		set
		{
			costStone = value;
		}
	}

	public int CostWood
	{
		get
		{
			return costWood;
		}
		set
		{
			costWood = value;
		}
	}

	public int ProvideFood
	{
		get
		{
			return provideFood;
		}
		set
		{
			provideFood = value;
		}
	}

	public int ProvideGold
	{
		get
		{
			return provideGold;
		}
		set
		{
			provideGold = value;
		}
	}

	public int ProvideIron
	{
		get
		{
			return provideIron;
		}
		set
		{
			provideIron = value;
		}
	}

	public int ProvideStone
	{
		get
		{
			return provideStone;
		}
		set
		{
			provideStone = value;
		}
	}

	public int ProvideWood
	{
		get
		{
			return provideWood;
		}
		set
		{
			provideWood = value;
		}
	}
	
	/// <summary>
	/// True only when the silver cost is above zero, e.g. lordgold 0 gives false and 50 gives true;
	/// a negative cost also gives false.
	/// </summary>
	public bool HasLordgold()
	{
		return costGold > 0;
	}
}
