/// <summary>
/// Device kinds as the shop products carry them (ShopProductData.DeviceType) and
/// Util.GetDeviceType reports.
/// </summary>
public class DeviceType {
	public const int ANDROID = 1;
	public const int IOS = 2;
}
