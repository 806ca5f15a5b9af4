/// <summary>
/// Values of PVEMapManager.PVEType ("hardlevel"): 0 is normal and 1 is hard mode, so explore mode
/// follows them.
/// </summary>
public enum EPVEType {
	Explore = 2,
}
