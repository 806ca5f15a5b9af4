/// <summary>
/// Building upgrade states as CityBuilding.State holds them (CityBuilding.UST_IDEL and UST_UPGRADE):
/// a protected building is idle and can be upgraded, an upgrading one can be sped up.
/// </summary>
public static class TargetState {
	public const int PROTECTED = 1;
	public const int UPGRADING = 2;
}
