// Stand-in for the game server's state, world-map part of scene 17: each city's place on its server's map,
// a district (a page of the map, named after its area) and one of its nine seats. SeedWorldMap seats
// CaoCao and SunQuan in Sili (1), MaTeng and LiuBei in Yanzhou (2); a city not yet seated takes the first
// free seat. The map's form of a city (701's rows, 704) is CityData; PVP.cs answers 701 to 704.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public partial class Commander {
		/// <summary>The district (from 1) and the seat in it (1 to 9) of this city on the world map; 0 when not seated yet.</summary>
		public int District;
		public int Seat;
	}

	public partial class State {
		public const int Seats = 9;
		static readonly string[] areas = { "Sili", "Yanzhou", "Yuzhou", "Jingzhou" };

		void SeedWorldMap() {
			string[] seated = { "CaoCao", "SunQuan", "MaTeng", "LiuBei" };
			for (int i = 0; i < seated.Length; i++) {
				Commander c = Commanders.Find(x => x.Name == seated[i]);
				c.District = i / 2 + 1;
				c.Seat = i % 2 == 0 ? 5 : 2;
			}
		}

		/// <summary>The cities of a server, each seated (a new one in the first free seat).</summary>
		public List<Commander> MapCities(int serverId) {
			List<Commander> cities = Commanders.FindAll(c => c.ServerId == serverId && c.CityId > 0);
			foreach (Commander c in cities.FindAll(x => x.District == 0)) {
				for (int seat = 0; c.District == 0; seat++) {
					int district = seat / Seats + 1;
					if (!cities.Exists(x => x.District == district && x.Seat == seat % Seats + 1)) {
						c.District = district;
						c.Seat = seat % Seats + 1;
					}
				}
			}
			return cities;
		}

		public static string AreaName(int district) {
			return district <= areas.Length ? areas[district - 1] : "District " + district;
		}
	}

	public partial class Server {
		/// <summary>A city as CityInfo reads it, seated: 0 at peace, 1 at war (an attack on it under way).</summary>
		JsonData CityData(Commander c) {
			if (c.District == 0) {
				State.MapCities(c.ServerId);
			}
			long now = Now();
			bool war = c.Attacks.Exists(a => a.Start <= now && now < a.Start + a.Duration);
			return Obj("id", c.CityId, "name", c.Name, "avata", c.Avatar, "level", c.Level, "title", "", "area", c.District, "distr", c.District,
				"posit", c.Seat, "lord", c.Lord == null ? "" : c.Lord.Name, "cstate", war ? 1 : 0, "areaname", State.AreaName(c.District), "permsg", "");
		}

		/// <summary>701 as the world map asks it: the district disid (-1: the one of the city cid), its cities, and the last district.</summary>
		JsonData MapPage(JsonData p, Session s) {
			List<Commander> cities = State.MapCities(s.Server.Id);
			int last = 1;
			cities.ForEach(c => last = Math.Max(last, c.District));
			int district = Long(p["disid"]) < 1 ? CommanderOfCity(p, "cid", s).District : (int)Long(p["disid"]);
			if (district < 1 || district > last) {
				return Obj("state", -1, "msg", "No such district.");
			}
			List<Commander> page = cities.FindAll(c => c.District == district);
			page.Sort((a, b) => a.Seat - b.Seat);
			return Obj("state", 1, "curdis", district, "maxdis", last, "areaname", State.AreaName(district), "data", Arr(page.ConvertAll(CityData)));
		}
	}
}
