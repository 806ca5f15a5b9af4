// Stand-in for the game server's city seed: CaoCao's government stands at level 5, so that his
// toolbar reaches the league (level 3) and PvP (level 5); SunQuan's stays at level 1.
namespace GameServerStandIn {
	public partial class State {
		void SeedCity() {
			Commanders[0].Buildings[0].Level = 5;
		}
	}
}
