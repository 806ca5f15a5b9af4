/// <summary>
/// Callback commands that LeagueToolbarCtrl's garrison callback switches on. The panel itself
/// reports its CALL_ constants (1 to 7), so these take values of their own past that range.
/// </summary>
public partial class GarrisonManagerPanelCtrl
{
	public enum CMD : byte
	{
		GARRIZON_INTO_CASTLE = 11,
		GARRIZON_INTO_MANOR = 12,
		GARRIZON_INTO_CITY_MAP = 13,
		CARETE_SLAVE = 14,
		CLOSE_SELF = 15,
		UPDATE_SELF = 16
	}
}
