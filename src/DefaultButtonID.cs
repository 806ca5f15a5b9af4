/// <summary>
/// Command ids that the game's popup boxes hand to their Util.ChangeUIEventCallBack: 1 for the
/// close (cancel) button, which on a panel with no cancel button is the background press sent as
/// the panel starts showing, 2 for the confirm button, 3 for the third button.
/// </summary>
public static class DefaultButtonID {
	public const int CLOSE_BUTTON = 1;
	public const int BACKGROUND_BUTTON = 1;
	public const int SECOND_BUTTON = 2;
	public const int THIRD_BUTTON = 3;
}
