/*
 * One tradable resource row: id, name, type, separate float sell and buy prices, and a capacity
 * read from "cap". LoadFromUJObject alone sets these values, and they are exposed read-only with
 * no check on price or capacity ranges.
 */
using System;
using SelveLix.Data;

public class MarketSingleResource
{

	private int id;
	private string name;
	private int type;
	private float sellPrice;
	private float buyPrice;
	private int resCapacity;

	public MarketSingleResource ()
	{
	}
	
	public void LoadFromUJObject (UJObject param)
	{
		id = param.GetInt ("id");
		name = param.GetUtfString ("name");
		type = param.GetInt ("type");
		sellPrice = param.GetFloat ("selpri");
		buyPrice = param.GetFloat ("buypri");
		resCapacity = param.GetInt ("cap");
	}

	public int Id {
		get {
			return id;
		}
	}

	public string Name {
		get {
			return name;
		}
	}

	public int Type {
		get {
			return type;
		}
	}

	public float SellPrice {
		get {
			return sellPrice;
		}
	}

	public float BuyPrice {
		get {
			return buyPrice;
		}
	}

	public int Capacity {
		get{ return resCapacity; }
	}
}
