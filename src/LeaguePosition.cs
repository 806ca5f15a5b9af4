/// <summary>
/// 联盟位置
/// </summary>
public class LeaguePosition
{
	/// <summary>
	/// Allowed values for type; nothing in this class checks that type holds one of them.
	/// </summary>
	public static readonly int TP_NPC_CITY = 1;
	public static readonly int TP_PLAYER = 2;
	public static readonly int TP_BUILDING = 3;
	
	public int id;
	public int pid;
	//归属id
	public int type;
	
	public LeaguePosition ()
	{
	}
}
