/// <summary>
/// Names the building controllers use for the upgrade timer states of UpgradeState, and the crop
/// timer states of ResBuildingCtrl. The upgrade names share UpgradeState's values, because
/// AbstractCityBuildingCtrl.SetUpgradeTimeState sets the timer through UpgradeState.
/// </summary>
public class UpgradeTimeState {
	public const int INIT = UpgradeState.BUILDING_WAIT_LOAD;
	public const int PROTECTED = UpgradeState.NORMAL_WAIT_STATE;
	public const int UPGRADING = UpgradeState.IN_CHANGE_STATE;
	public const int CLEAR = UpgradeState.NEED_LOAD_COMPLETE_BUILDING;

	public const int UPGRADE_TIME_ON = UpgradeState.BUILDING_WAIT_LOAD;
	public const int UPGRADE_TIME_OFF = UpgradeState.NORMAL_WAIT_STATE;
	public const int UPGRADE_TIME_WATCH = UpgradeState.IN_CHANGE_STATE;
	public const int UPGRADE_TIME_SEND_COMPLETE = UpgradeState.NEED_LOAD_COMPLETE_BUILDING;

	public const int UPGRADETIMESTATE_OTHER = UpgradeState.BUILDING_WAIT_LOAD;
	public const int UPGRADETIMESTATE_UPGRADED = UpgradeState.NORMAL_WAIT_STATE;
	public const int UPGRADETIMESTATE_UPGRADING = UpgradeState.IN_CHANGE_STATE;
	public const int UPGRADETIMESTATE_READYUPGRADE = UpgradeState.NEED_LOAD_COMPLETE_BUILDING;

	// The crop timer starts at 0 (a new int field), is set to PRODUCED or PRODUCING from the crop
	// state, and READYPRODUCE sends the crop completion request once.
	public const int CROPTIMERSTATE_OTHER = 0;
	public const int CROPTIMERSTATE_PRODUCED = 1;
	public const int CROPTIMERSTATE_PRODUCING = 2;
	public const int CROPTIMERSTATE_READYPRODUCE = 3;
}
