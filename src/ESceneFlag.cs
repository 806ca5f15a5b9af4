/// <summary>
/// Scenes entered from the league map: the player's own city, and the map of the league chosen
/// for conquest (its id is left in UserManager.leagueId before the load).
/// </summary>
public enum ESceneFlag
{
	SCENE_HOME = (int)PublicConst.SCENE_ID.CITY,
	SCENE_PVP_CONQUER = (int)PublicConst.SCENE_ID.LEAGUE_MAP
}
