/*
 * Same shape as MarketToBuyData for a planned sale: an amount for each of food, wood, stone and
 * iron, a float price for each, and a cash figure. It has no loader and no logic, so the fields
 * hold only what callers assign (0 until then) and no limit or total is enforced.
 */
using SelveLix.Data;

public class MarketToSellData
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
	public MarketToSellData ()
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
