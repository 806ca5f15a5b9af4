/// <summary>
/// Callback command numbers the resource building reads from its panels. On the crop two-button
/// panel they are its BTN_CMD values (1 right/building, 2 left/crop, 3 cancel, 4 brought in,
/// 5 crop time end, 6 upgrade time end); FLAG_FIVE is also the crop panel's CALL_CROP.
/// </summary>
public class CBCropTag {
	public const int FLAG_ONE = 1;
	public const int FLAG_TWO = 2;
	public const int FLAG_THREE = 3;
	public const int FLAG_FOUR = 4;
	public const int FLAG_FIVE = 5;
	public const int FLAG_SIX = 6;
}
