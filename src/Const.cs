/// <summary>
/// Game-wide constants: camera tags, the port id key echoed by building replies, server building
/// states, building timer states, style level thresholds and the city talk logics.
/// </summary>
public class Const {
	public const string CAMERA_TAG = "MainCamera";
	public const string UICAMERA_TAG = "UICamera";

	/// <summary>
	/// Request key the server sends back unchanged, so a reply can be matched to its building.
	/// </summary>
	public const string KEY_PORT_ID = "portid";

	/// <summary>
	/// Seconds a tapped building stays highlighted.
	/// </summary>
	public const float BUILDING_HIGHLIGHT_TIME = 1f;

	// Server building states (CityBuilding.State).
	public const int BUILDING_STATE_COMPLETE = CityBuilding.UST_IDEL;
	public const int BUILDING_STATE_UPGRADING = CityBuilding.UST_UPGRADE;
	public const int BUILDING_STATE_LOCK = CityBuilding.UST_INACTIVE;
	public const int BUILDING_STATE_UNLOCKING = CityBuilding.UST_UNOPEN;

	public const int FUNCTION_BUILDING_NORMAL_STATE = CityBuilding.UST_IDEL;
	public const int FUNCTION_BUILDING_UPGRADE_STATE = CityBuilding.UST_UPGRADE;
	public const int FUNCTION_BUILDING_DESTORY_STATE = CityBuilding.UST_INACTIVE;
	public const int FUNCTION_BUILDING_UNLOCK_STATE = CityBuilding.UST_UNOPEN;

	// Upgrade timer states, in step with UpgradeState.
	public const int TIME_STATE_INVALID = UpgradeState.BUILDING_WAIT_LOAD;
	public const int TIME_STATE_NULL = UpgradeState.NORMAL_WAIT_STATE;
	public const int TIME_STATE_JUDGE = UpgradeState.IN_CHANGE_STATE;
	public const int TIME_STATE_END = UpgradeState.NEED_LOAD_COMPLETE_BUILDING;

	/// <summary>
	/// Level thresholds of the city building styles: a level above entry i uses style i + 1.
	/// </summary>
	public static readonly int[] CITY_STYLE_LEVEL_CHANGE = { 0, 5, 10, 15 };

	/// <summary>
	/// Level thresholds of the league city styles: a level above entry i uses style i.
	/// </summary>
	public static readonly int[] LEAGUE_STYLE_LEVEL_CHANGE = { 0, 5, 10 };

	// City talk: one speaker (left) or two speakers (right).
	public const int LEFT_PEOPEL_PHRASE_LOGIC = 1;
	public const int RIGHT_PEOPEL_PHRASE_LOGIC = 2;

	public const int COMMON_NUMBER_0 = 0;
	public const int COMMON_NUMBER_1 = 1;
}
