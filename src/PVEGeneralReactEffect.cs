/// <summary>
/// Effect types of a general's reactive skill in PVE (GeneralReact.type, the server's
/// "subclass"): 2 attack, 3 defence, 4 move speed and 5 heal, as GeneralReact reads them; the two
/// effects on enemies take the next numbers.
/// </summary>
public class PVEGeneralReactEffect {
	public const int ARMY_ATTACK_TYPE = 2;
	public const int ARMY_DEFENCE_TYPE = 3;
	public const int ARMY_MOVESPEED_TYPE = 4;
	public const int ARMY_RECOVERLIFE_TYPE = 5;
	public const int ARMY_REDUCEBLOOD_TYPE = 6;
	public const int ARMY_REDUCESPEED_TYPE = 7;
}
