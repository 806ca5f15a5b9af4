/// <summary>
/// Building upgrade states as CityBuilding.State holds them: a protected building is idle and can be
/// upgraded, an upgrading one can be sped up.
/// </summary>
public static class TargetState {
	public const int PROTECTED = CityBuilding.UST_IDEL;
	public const int UPGRADING = CityBuilding.UST_UPGRADE;
}
