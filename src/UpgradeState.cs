/// <summary>
/// States of the upgrade timer that AbstractCityBuildingCtrl keeps in upgradeTimeState: waiting for
/// the building data, idle, polling the finish time, and sending the completion request once.
/// MarketBuildingCtrl sets the last three as the numbers 2, 3 and 4.
/// </summary>
public class UpgradeState {
	public const int BUILDING_WAIT_LOAD = 1;
	public const int NORMAL_WAIT_STATE = 2;
	public const int IN_CHANGE_STATE = 3;
	public const int NEED_LOAD_COMPLETE_BUILDING = 4;
}
