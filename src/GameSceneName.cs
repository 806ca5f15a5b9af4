/// <summary>
/// Scene indexes for Util.LoadScene, under the names the league scenes use.
/// </summary>
public static class GameSceneName
{
	public const int GAME_MAIN_EMPIRE_CITY = (int)PublicConst.SCENE_ID.CITY;
	public const int GAME_LEAGUE_MAP = (int)PublicConst.SCENE_ID.LEAGUE_MAP;
}
