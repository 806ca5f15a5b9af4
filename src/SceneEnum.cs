/// <summary>
/// Scene indexes for Util.LoadScene, under the names the player toolbar uses.
/// </summary>
public static class SceneEnum
{
	public const int Pve = (int)PublicConst.SCENE_ID.PVE_MAP;
	public const int League = (int)PublicConst.SCENE_ID.LEAGUE_MAP;
}
