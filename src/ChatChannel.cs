/// <summary>
/// Chat channel numbers ("cha" on the wire) and message types ("mtype"), as the chat panels switch
/// on them: channel 1 world, 2 league, 3 private, 4 system notice; message type 1 is a player's
/// line, 3 a notice and 5 a notice shown in the world chat.
/// </summary>
public class ChatChannel
{
	public const int CHANEL_WORLD = 1;
	public const int CHANEL_LEAGUE = 2;
	public const int CHANEL_PRIVATE = 3;
	public const int CHANEL_NOTICE = 4;

	public const int MSG_TYPE_NOTICE = 3;
	public const int MSG_TYPE_CHAT_NOTICE = 5;
}
