// The world map (scene 17), which the console's load plays from the city: its page of cities and a city's detail.
using System.Linq;
using GameServerStandIn;
using Xunit;

[Collection("engine")]
public class WorldMapTests {
	[Fact]
	public void MapPageListsTheDistrictsCitiesAndACityOpensItsDetail() {
		using (Server server = GameRun.City()) {
			// The city's own info (300) seats it where the map does.
			Assert.Equal(5, CityManager.Instance.cityInfo.MapIndex);
			GameRun.Run("load 17", "wait 2");
			Assert.Equal("Sili", GameRun.Text("MapManager/areaTitle"));
			Assert.Equal("1/2", GameRun.Text("MapManager/pageTitle"));
			Assert.Equal("SunQuan", GameRun.Text("panel-1/area(Clone)/qeng_2/city(Clone)/city icon(Clone)/name"));
			Assert.Equal("CaoCao", GameRun.Text("panel-1/area(Clone)/qeng_5/city(Clone)/city icon(Clone)/name"));
			// Only the own city is marked, and no city is lit before one is picked.
			Assert.Equal(new[] { "panel-1/area(Clone)/qeng_5/city(Clone)/txSelf" }, Program.Screen().Where(l => l.EndsWith("/txSelf") || l.EndsWith("/roundLight")));
			GameRun.Run("tap panel-1/area(Clone)/qeng_2/city(Clone)", "wait 1");
			Assert.Contains("panel-1/area(Clone)/qeng_2/city(Clone)/roundLight", Program.Screen());
			Assert.Equal("SunQuan, level 3", GameRun.Text("OtherCityDetailCtrl/panel/nameText"));
			Assert.EndsWith("CaoCao", GameRun.Text("OtherCityDetailCtrl/panel/pathfinderCtrl/rightContent"));
		}
	}
}
