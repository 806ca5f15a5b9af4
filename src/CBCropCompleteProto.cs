/// <summary>
/// Crop states of a resource building (CBCropStateData.CropState), as the server sends them.
/// </summary>
public class CBCropCompleteProto {
	public const int noProduce = CityBuilding.CST_IDLE;
	public const int PRODUCING = CityBuilding.CST_PRODUCE;
	public const int canGather = CityBuilding.CST_CROP;
}
