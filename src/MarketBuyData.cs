/*
 * Describes the buy side of the market: MarketSingleResource entries parsed from "data", a fee,
 * cash, a refresh time, a capacity for each of food, wood, stone and iron, and an overall deal
 * capacity. City resources arrive separately through LoadCityResource, so CityResource stays null
 * until that call whatever LoadFromUJObject does. Every other value is read-only after loading.
 */
using System;
using SelveLix.Data;

public class MarketBuyData
{
	/// <summary>
	/// Byte constants, matching the byte parameter of GetSingleResource.
	/// </summary>
	public const byte RES_FOOD = 0;
	public const byte RES_WOOD = 1;
	public const byte RES_STONE = 2;
	public const byte RES_IRON = 3;
	private int fee;
	private int dealCapacity;
	private int cash;
	private long refreshTime;
	private int foodCapacity;
	private int woodCapacity;
	private int stoneCapacity;
	private int ironCapacity;
	private MarketSingleResource[] marketResources;
	private CityResourceData cityResource;

	public MarketBuyData ()
	{
	}
	
	public void LoadFromUJObject (UJObject param)
	{
		// The resource array is rebuilt on every load, so references taken earlier from
		// MarketResources keep the old entries.
		UJArray arr = param.GetUJArray ("data");
		int len = arr.Size ();
		marketResources = new MarketSingleResource[len];
		for (int i = 0; i < marketResources.Length; i++) {
			marketResources[i] = new MarketSingleResource ();
			marketResources[i].LoadFromUJObject (arr.GetUJObject (i));
		}
		fee = param.GetInt ("fee");
		foodCapacity = param.GetInt ("foocap");
		woodCapacity = param.GetInt ("woocap");
		stoneCapacity = param.GetInt ("stocap");
		ironCapacity = param.GetInt ("irocap");
		dealCapacity = param.GetInt ("deacap");
		cash = param.GetInt ("cash");
		refreshTime = param.GetLong ("reftim");		
	}
	
	public void LoadCityResource (CityResourceData cityResoruce)
	{
		this.cityResource = cityResoruce;
	}
	
	public int Fee {
		get{ return fee; }
	}

	public int DealCapacity {
		get{ return dealCapacity; }
	}

	public int Cash {
		get{ return cash; }
	}

	public long RefreshTime {
		get{ return refreshTime; }
	}

	public MarketSingleResource[] MarketResources {
		get{ return marketResources; }
	}
	
	public MarketSingleResource GetSingleResource (byte index)
	{
		// Throws for any index at or beyond the array length: with 4 entries, index 4 gives 4+1-4
		// = 1 > 0.
		if (index < 0 || index + 1 - marketResources.Length > 0) {
			throw new ArgumentOutOfRangeException ("GetSingleResource no index with " + index);
		}
		return marketResources[index];
	}

	public CityResourceData CityResource {
		get {
			return this.cityResource;
		}
	}

	public int FoodCapacity {
		get {
			return foodCapacity;
		}
	}

	public int WoodCapacity {
		get {
			return woodCapacity;
		}
	}

	public int StoneCapacity {
		get {
			return stoneCapacity;
		}
	}

	public int IronCapacity {
		get {
			return ironCapacity;
		}
	}
}
