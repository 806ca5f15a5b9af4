/// <summary>
/// Layer numbers of the battle and mini-game scenes; callers test gameObject.layer against them and
/// shift 1 by them for raycast masks. Layers 8, 12 and 15 are left to the city and map scenes.
/// </summary>
public static class BattleLayer {
	public const int GroundLayer = 9;
	public const int ArmyLayer = 10;
	public const int EnemyLayer = 11;
	public const int WallLayer = 13;
	public const int GuiLayer = 14;
}
