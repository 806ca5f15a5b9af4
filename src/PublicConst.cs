/// <summary>
/// Shared constants: scene indexes in the build settings, as Util.LoadScene takes them (2 the
/// city, 3 the PVE map, 15 the league map), and the reply state of a successful request.
/// </summary>
public static class PublicConst
{
	public enum SCENE_ID
	{
		CITY = 2,
		PVE_MAP = 3,
		LEAGUE_MAP = 15
	}

	/// <summary>
	/// The "state" of a server reply.
	/// </summary>
	public enum State
	{
		SUCCESS = 1
	}
}
