/// <summary>
/// Camera culling masks for the league oppose panel: while it covers the screen the main camera
/// draws nothing (mask 0, as the other full-screen panels set it), and on closing it gets the
/// default mask back.
/// </summary>
public static class LayerUtil
{
	public const int CellMaskOfLeagueOpposePanel = 0;

	public const int GetDefaultCullingMask = ConstantData.CULLING_MASK_BASE_UI_WITHOUT_MILTIPLE_CAMERA;
}
