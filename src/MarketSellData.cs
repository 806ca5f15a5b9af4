/*
 * Sell-side counterpart holding MarketSingleResource entries from "data" plus fee, cash and
 * refresh time, without the capacity fields. CityResource is attached only by LoadCityResource and
 * stays null until then.
 */
using System;
using SelveLix.Data;

public class MarketSellData
{
	/// <summary>
	/// Only food and wood constants exist here, both byte like the GetSingleResource index.
	/// </summary>
	public const byte RES_FOOD = 0;
	public const byte RES_WOOD = 1;
	private int fee;
	private int cash;
	private long refreshTime;
	private MarketSingleResource[] marketResources;
	private CityResourceData cityResource;

	public MarketSellData ()
	{
	}
	
	public void LoadFromUJObject (UJObject param)
	{
		
		UJArray arr = param.GetUJArray ("data");
		int len = arr.Size ();
		marketResources = new MarketSingleResource[len];
		for (int i = 0; i < marketResources.Length; i++) {
			marketResources[i] = new MarketSingleResource ();
			marketResources[i].LoadFromUJObject (arr.GetUJObject (i));
		}
		fee = param.GetInt ("fee");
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
		// An index equal to the array length, such as 2 with two entries, gives 1 > 0 and throws.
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
}
