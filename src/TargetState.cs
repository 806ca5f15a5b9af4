/// <summary>
/// Building states the army building compares CityBuilding.State with.
/// </summary>
public class TargetState {
	public const int PROTECTED = CityBuilding.UST_IDEL;
	public const int UPGRADING = CityBuilding.UST_UPGRADE;
}
