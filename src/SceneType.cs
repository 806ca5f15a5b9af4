/// <summary>
/// Scene indices passed to Util.LoadScene. 2 is the main city, as every other caller loads it;
/// the level-up guide scene gets an index after the highest one the code loads (15).
/// </summary>
public enum SceneType {
	MainCity = 2,
	LvUpGuide = 16,
}
