/*
 * Mutable holder for a planned purchase: an amount and a float unit price for each of food, wood,
 * stone and iron, plus a cash figure. Nothing here computes or checks a total, so any relation
 * between cost and cash is left to the code that sets these fields, and every field starts at 0.
 */
using SelveLix.Data;

public class MarketToBuyData
{
	private int food;
	private int wood;
	private int stone;
	private int iron;
	private float foodPrice;
	private float woodPrice;
	private float stonePrice;
	private float ironPrice;
	private int cash;
	
	public MarketToBuyData ()
	{
	}
	
	public int Cash {
		get {
			return cash;
		}
		set {
			cash = value;
		}
	}

	public int Food {
		get {
			return food;
		}
		set {
			food = value;
		}
	}

	public float FoodPrice {
		get {
			return foodPrice;
		}
		set {
			foodPrice = value;
		}
	}

	public int Iron {
		get {
			return iron;
		}
		set {
			iron = value;
		}
	}

	public float IronPrice {
		get {
			return ironPrice;
		}
		set {
			ironPrice = value;
		}
	}

	public int Stone {
		get {
			return stone;
		}
		set {
			stone = value;
		}
	}

	public float StonePrice {
		get {
			return stonePrice;
		}
		set {
			stonePrice = value;
		}
	}

	public int Wood {
		get {
			return wood;
		}
		set {
			wood = value;
		}
	}

	public float WoodPrice {
		get {
			return woodPrice;
		}
		set {
			woodPrice = value;
		}
	}
	
}
