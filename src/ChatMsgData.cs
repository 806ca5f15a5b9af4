using SelveLix.Data;

/// <summary>
/// One chat message. LoadFromUJObject reads the same keys that ChatListHolder.SendLoadMessageChat
/// writes: "cha", "mtype", "content", "stime", "fname", "tname", "fcid", "tlid" and "tcid".
/// </summary>
public class ChatMsgData
{
	private int channel;
	private int msgType;
	private string content;
	private long sendTime;
	private string fromUserName;
	private string toUserName;
	private long fromUid;
	private long toLid;
	private long toUid;

	public void LoadFromUJObject(UJObject param)
	{
		this.channel = param.GetInt("cha");
		this.msgType = param.GetInt("mtype");
		this.content = param.GetUtfString("content");
		this.sendTime = param.GetLong("stime");
		this.fromUserName = param.GetUtfString("fname");
		this.toUserName = param.GetUtfString("tname");
		this.fromUid = param.GetLong("fcid");
		this.toLid = param.GetLong("tlid");
		this.toUid = param.GetLong("tcid");
	}

	/// <summary>
	/// A ChatChannel.CHANEL_ value.
	/// </summary>
	public int Channel
	{
		get { return channel; }
		set { channel = value; }
	}

	public int MsgType
	{
		get { return msgType; }
		set { msgType = value; }
	}

	public string Content
	{
		get { return content; }
		set { content = value; }
	}

	public long SendTime
	{
		get { return sendTime; }
		set { sendTime = value; }
	}

	public string FromUserName
	{
		get { return fromUserName; }
		set { fromUserName = value; }
	}

	public string ToUserName
	{
		get { return toUserName; }
		set { toUserName = value; }
	}

	/// <summary>
	/// City id of the sender.
	/// </summary>
	public long FromUid
	{
		get { return fromUid; }
		set { fromUid = value; }
	}

	/// <summary>
	/// League id of a league message.
	/// </summary>
	public long ToLid
	{
		get { return toLid; }
		set { toLid = value; }
	}

	/// <summary>
	/// City id of the receiver of a private message.
	/// </summary>
	public long ToUid
	{
		get { return toUid; }
		set { toUid = value; }
	}
}
