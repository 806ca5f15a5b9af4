/// <summary>
/// State values of the server protocol that the data classes compare fields against.
/// </summary>
public static class Protocol
{
	/// <summary>
	/// GovServerListData "state": 1 is closed.
	/// </summary>
	public enum SERVER_STATE
	{
		SERVER_ISCLOSED = 1
	}

	/// <summary>
	/// "leapost": 1 is the leader, who administers the league.
	/// </summary>
	public enum LEAGUE_POST
	{
		LEAGUE_POST_ADMIN = (int)LeaguePost.LEADER
	}

	/// <summary>
	/// A member's "batsta".
	/// </summary>
	public enum LEAGUE_MEMBER_BAT_STA
	{
		LEAGUE_MEMBER_ISSPY = 2
	}

	/// <summary>
	/// A member's "online".
	/// </summary>
	public enum USER_ONLINE
	{
		USER_ONLINE_ONLINE = 1
	}

	/// <summary>
	/// Display state of a member, as PlayerDetailData.GetBattleShowState gives it.
	/// </summary>
	public enum LEAGUE_MEMBER_SHOW_STA
	{
		LEAGUE_MEMBER_SHOW_ISSPY = 1,
		LEAGUE_MEMBER_SHOW_ONLINE = 2,
		LEAGUE_MEMBER_SHOW_OFFLINE = 3
	}
}
