/// <summary>
/// General skill effect types (GeneralReact.type), as the PVP skill panel tests them: 1 takes
/// troops from one target, 2 to 4 raise own attack, defence and speed, 5 heals own troops and 6
/// slows the enemy.
/// </summary>
public static class PVEGeneralReactEffect {
	public const int ARMY_REDUCEBLOOD_TYPE = 1;
	public const int ARMY_ATTACK_TYPE = 2;
	public const int ARMY_DEFENCE_TYPE = 3;
	public const int ARMY_MOVESPEED_TYPE = 4;
	public const int ARMY_RECOVERLIFE_TYPE = 5;
	public const int ARMY_REDUCESPEED_TYPE = 6;
}
