/// <summary>
/// Speed-up panel callback commands read by the resource building. They follow the codes its
/// produce speed-up callback handles: 5 and 6 end in completion, 7 keeps the panel, 8 closes it.
/// </summary>
public class SpeedUpState {
	public const int FINISH = 5;
	public const int MORE = 6;
	public const int SHOP = 7;
	public const int RETURN = 8;
}
