/// <summary>
/// Culling masks that panels give the main camera through Util.FindMainCameraAndModifyCullingMask.
/// -33025 is every layer but 8 and 15, the mask the other full-screen panels restore when they
/// start to close; SHOW_ALL is every layer.
/// </summary>
public static class ConstantData
{
	public const int CULLING_MASK_BASE_UI_WITHOUT_MILTIPLE_CAMERA = -33025;

	public enum CULLING_CONST_SETTING
	{
		SHOW_ALL = -1
	}
}
