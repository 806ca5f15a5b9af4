// Stand-in for the game server's market commands: buy info 2500, sell info 2501, buy 2502 and sell 2503.
// Food and wood trade against gold at fixed prices; each deal costs a fee in cash. A buy is refused
// above the gold held or the storage capacity, a sale above the food or wood held. The seed gives each
// seeded city a market (10).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public partial class Server {
		const int MarketFee = 1;
		const int MarketDeal = 1000;
		const int MarketCapacity = 5000;
		static readonly string[] marketGoods = { "Food", "Wood" };
		static readonly double[] buyPrices = { 1.5, 2.0 };
		static readonly double[] sellPrices = { 1.0, 1.2 };

		void MarketCommands() {
			On(2500, (p, s) => Obj("state", 1, "data", MarketGoods(), "fee", MarketFee, "foocap", MarketCapacity, "woocap", MarketCapacity,
				"stocap", MarketCapacity, "irocap", MarketCapacity, "deacap", MarketDeal, "cash", CommanderOfCity(p, "cid", s).Cash, "reftim", Now() + 3600));
			On(2501, (p, s) => Obj("state", 1, "data", MarketGoods(), "fee", MarketFee, "cash", CommanderOfCity(p, "cid", s).Cash, "reftim", Now() + 3600));
			On(2502, (p, s) => Trade(CommanderOfCity(p, "cid", s), (int)p["fooqua"], (int)p["wooqua"], true));
			On(2503, (p, s) => Trade(CommanderOfCity(p, "cid", s), (int)p["fooqua"], (int)p["wooqua"], false));
		}

		static JsonData MarketGoods() {
			List<JsonData> list = new List<JsonData>();
			for (int i = 0; i < marketGoods.Length; i++) {
				list.Add(Obj("id", i + 1, "name", marketGoods[i], "type", i == 0 ? 3 : 6, "selpri", sellPrices[i], "buypri", buyPrices[i], "cap", MarketCapacity));
			}
			return Arr(list);
		}

		/// <summary>A deal of food and wood against gold, priced per resource and rounded up, as the market panel shows it.</summary>
		static JsonData Trade(Commander c, int food, int wood, bool buy) {
			double[] prices = buy ? buyPrices : sellPrices;
			int gold = (int)Math.Ceiling(prices[0] * food) + (int)Math.Ceiling(prices[1] * wood);
			if (c.Cash < MarketFee) {
				return Obj("state", -1, "msg", "Not enough cash for the market fee.");
			}
			if (buy && gold > c.Gold) {
				return Obj("state", -1, "msg", "Not enough gold.");
			}
			if (buy && (c.Food + food > MarketCapacity || c.Wood + wood > MarketCapacity)) {
				return Obj("state", -1, "msg", "Not enough storage.");
			}
			if (!buy && (food > c.Food || wood > c.Wood)) {
				return Obj("state", -1, "msg", "You do not hold that much food or wood.");
			}
			int sign = buy ? 1 : -1;
			c.Food += sign * food;
			c.Wood += sign * wood;
			c.Gold -= sign * gold;
			c.Cash -= MarketFee;
			return Obj("state", 1, "msg", string.Format(buy ? "Bought {0} food and {1} wood for {2} gold." : "Sold {0} food and {1} wood for {2} gold.", food, wood, gold));
		}
	}

	public partial class State {
		void SeedMarket() {
			foreach (Commander c in Commanders) {
				c.Buildings.Add(new Building { Id = NextId(), Bid = 10, Name = "Market" });
			}
		}
	}
}
