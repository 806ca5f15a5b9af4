/*
 * Keeps the client's chat state in one component that survives scene loads. It logs in to the chat
 * server, then polls the message queue every syncDuration seconds, and stores world, league and
 * private messages in capped lists. Start registers OnResponse and OnHttpEnd with the shared net
 * client and sends the login; a successful login reply sets isInit, which lets Update start
 * polling. Replies are dispatched by command id, parsed into ChatMsgData, sorted by send time and
 * pushed into the lists. Each message from another player is then announced to UI subscribers
 * through the change event.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatListHolder : MonoBehaviour
{
	/// <summary>
	/// Command ids are also passed as the request tag, which comes back in OnHttpEnd.
	/// </summary>
	public const int CMD_LOGIN_CHAT = 1903;
	public const int CMD_SEND_CHAT_MESSAGE = 1904;
	public const int CMD_REFLUSH_CHAT_QUEUE = 1905;
	
	private static ChatListHolder mInstance;
	
	private ChatMsgData chatLastNoticeMsg;
	private SelveLix.NetClient client;
	
	private Util.UIEventHandler chatChangeShowFunction;
	private ChatMsgData lastSendChatMsg;
	
	/// <summary>
	/// Starts at 0, so the first poll goes out on the first frame after login succeeds.
	/// </summary>
	public float nextSyncChatQueueTime; //	下次同步时间
	/// <summary>
	/// True while a queue request is in flight; it stops Update from sending a second one.
	/// </summary>
	private bool chatSyncing;
	public bool isInit;
	
	private List<ChatMsgData> worldList = new List<ChatMsgData>();
	private List<ChatMsgData> leagueList = new List<ChatMsgData>();
	private List<ChatMsgData> privateList = new List<ChatMsgData>();
	
	private bool firtRun = true;

	/// <summary>
	/// Only a closed request carrying this tag ends a sync. Closes of login or send requests leave
	/// chatSyncing alone.
	/// </summary>
	private int syncLocker = CMD_REFLUSH_CHAT_QUEUE;
	
	/// <summary>
	/// The number of seconds between each check of the server.
	/// </summary>
	public float syncDuration = 5f;
	
	/// <summary>
	/// Lazily finds an existing holder in the scene or creates one on a new GameObject; Awake then
	/// keeps it across scene loads.
	/// </summary>
	public static ChatListHolder Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType(typeof(ChatListHolder)) as ChatListHolder;
				if (mInstance == null)
				{
					GameObject obj = new GameObject("Chat List Holder");
					mInstance = obj.AddComponent(typeof(ChatListHolder)) as ChatListHolder;
				}
			}
			return mInstance;
		}
	}

	public bool FirtRun
	{
		set
		{
			this.firtRun = value;
		}
		
		get
		{
			return this.firtRun;
		}
	}
	

	/// <summary>
	/// Tick this instance.
	/// </summary>
	void Update()
	{
		if(!isInit)
		{
			return;
		}
		
		// For example, a queue request closes at Time.time 12.0, and OnSyncChatQueueEnd sets the
		// next sync to 17.0 with the default 5 s. The following request goes out on the first
		// frame past 17.0.
		if(	Time.time > nextSyncChatQueueTime 
			&& !chatSyncing )
		{
			// Set before sending so the frames until the request closes do not send again.
			chatSyncing = true;
			SendLoadChatQueue();
		}
	}

	private void OnHttpEnd(int lk)
	{
		if(lk == syncLocker)
		{
			OnSyncChatQueueEnd();
		}
	}
	
	private void OnSyncChatQueueEnd()
	{
		chatSyncing = false;
		// The wait is counted from when the request closes, not from when it was sent, so a slow
		// reply delays the next poll.
		nextSyncChatQueueTime = Time.time + syncDuration;
	}
	
	void Awake()
	{
        DontDestroyOnLoad(this);
	}
	
	void Start()
	{
		// Login is sent once here. OnResponse handles its reply, and polling waits for it through
		// isInit.
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(
			new SelveLix.NetClient.OnResponseDelegate(OnResponse));
		client.AddHttpCloseListener (
			new SelveLix.NetClient.OnHttpCloseDelegate(OnHttpEnd)
		);
		SendLoginChat();
	}
	
	string GetChatUrl() {
		return (string)ScopeHolder.attr["chat_svr_url"];
	}
	
	void OnLevelWasLoaded(int level) {
		// The response listener is added again on every level load; the one added before goes
		// first, as the client keeps its listeners across loads, so each reply is handled once.
		client.RemoveResponseListener(new SelveLix.NetClient.OnResponseDelegate(OnResponse));
		client.AddResponseListener(
			new SelveLix.NetClient.OnResponseDelegate(OnResponse));
	}

	private void OnResponse(int cmd, SelveLix.Data.UJObject param) {
		// Replies without a payload are dropped for every command.
		if(param == null) {
			return;
		}
		switch (cmd)
		{
			case CMD_LOGIN_CHAT:
				SendLoginChat_Itnl(param);
				break;
			case CMD_SEND_CHAT_MESSAGE:
				LoadMessageChat(cmd,param);
				break;
			case CMD_REFLUSH_CHAT_QUEUE:
				LoadChatQueue(cmd,param);
				break;
		}
		
	}
	
	public void SendLoadChatQueue () {
		SelveLix.Data.UJObject uJObject = SelveLix.Data.UJObject.NewInstance();
		client.SendRequest(GetChatUrl(),CMD_REFLUSH_CHAT_QUEUE,uJObject, false, CMD_REFLUSH_CHAT_QUEUE);
	}
	
	private void LoadChatQueue(int cmd, SelveLix.Data.UJObject param)
	{
		// Any state other than 1 logs the server's msg text and leaves the lists as they are.
		int state = param.GetInt("state");
		if(state != 1)
		{
			Debug.LogWarning( "LoadChatQueue " + param.GetUtfString ("msg"));
			return;
		}
		
		//拿聊天数据
		SelveLix.Data.UJObject msgdata = param.GetUJObject("msgdata");
		//解析聊天数据
		List<ChatMsgData> world = new List<ChatMsgData>();
		List<ChatMsgData> privateC = new List<ChatMsgData>();
		List<ChatMsgData> league = new List<ChatMsgData>();
		List<ChatMsgData> notic = new List<ChatMsgData>();
		
		// Each of the four arrays may be missing or empty and is then skipped.
		SelveLix.Data.UJArray worldArray = msgdata.GetUJArray("world");
		if(worldArray!=null && worldArray.Size() > 0)
		{
			for(int i=0; i < worldArray.Size(); i++)
			{
				SelveLix.Data.UJObject msg = worldArray.GetUJObject(i);
				ChatMsgData chatMsg = new ChatMsgData();
				chatMsg.LoadFromUJObject(msg);
				
				world.Add(chatMsg);
			}
		}
		
		worldArray = msgdata.GetUJArray("private");
		if(worldArray!=null && worldArray.Size() > 0)
		{
			for(int i=0; i < worldArray.Size(); i++)
			{
				SelveLix.Data.UJObject msg = worldArray.GetUJObject(i);
				ChatMsgData chatMsg = new ChatMsgData();
				chatMsg.LoadFromUJObject(msg);
				
				privateC.Add(chatMsg);
			}
		}
		
		worldArray = msgdata.GetUJArray("league");
		if(worldArray!=null && worldArray.Size() > 0)
		{
			for(int i=0; i < worldArray.Size(); i++)
			{
				SelveLix.Data.UJObject msg = worldArray.GetUJObject(i);
				ChatMsgData chatMsg = new ChatMsgData();
				chatMsg.LoadFromUJObject(msg);
				
				league.Add(chatMsg);
			}
		}
		
		worldArray = msgdata.GetUJArray("notice");
		if(worldArray!=null && worldArray.Size() > 0)
		{
			for(int i=0; i < worldArray.Size(); i++)
			{
				SelveLix.Data.UJObject msg = worldArray.GetUJObject(i);
				ChatMsgData chatMsg = new ChatMsgData();
				chatMsg.LoadFromUJObject(msg);
				notic.Add(chatMsg);
			}
		}
		
		//排序显示数据

		SortedList<long,ChatMsgData> list = new SortedList<long, ChatMsgData>(new MyLongComparer());
		
		for(int i=0; i < world.Count; i++)
		{
			list.Add(world[i].SendTime,world[i]);
		}
		for(int i=0; i < privateC.Count; i++)
		{
			list.Add(privateC[i].SendTime,privateC[i]);
		}
		for(int i=0; i < league.Count; i++)
		{
			list.Add(league[i].SendTime,league[i]);
		}
				
		foreach(KeyValuePair<long,ChatMsgData> entry in list)
		{
		    // Routing uses each message's own Channel, not the array it came from.
		    switch (entry.Value.Channel)
			{
				case ChatChannel.CHANEL_WORLD:
			        PushWorldChat(entry.Value);
					break;
				case ChatChannel.CHANEL_LEAGUE:
					PushLeagueChat(entry.Value);
					break;
				case ChatChannel.CHANEL_PRIVATE:
					PushPrivateChat(entry.Value);
					break;
				case ChatChannel.CHANEL_NOTICE:
					break;
				default:
					break;
			}
		}		
		
		// Notices are not stored in any list. Only the last one in the notice array is kept, and
		// an update with no notices keeps the previous one.
		if(null != notic && notic.Count != 0)
		{
			this.chatLastNoticeMsg = notic[notic.Count-1];
		}
	}
	
	public void SendLoginChat() {
		SelveLix.Data.UJObject uJObject = SelveLix.Data.UJObject.NewInstance();
		// Session id and auth key come from ScopeHolder; the login reply may replace session_id.
		uJObject.PutUtfString("jid", (string)ScopeHolder.attr["session_id"]);
		uJObject.PutUtfString("luid", (string)ScopeHolder.attr["req_auth_key"]);

        Debug.Log("SendLoginChat : GetChatUrl()  " + GetChatUrl());

		client.SendRequest(GetChatUrl(),CMD_LOGIN_CHAT,uJObject, false, CMD_LOGIN_CHAT);
	}
	
	private void SendLoginChat_Itnl(SelveLix.Data.UJObject param) {		
		int state = param.GetInt("state");
		if(state != 1)
		{
			Debug.LogWarning( "SendLoginChat_Itnl " + param.GetUtfString ("msg"));
			return;
		}
		
		string jid = param.GetUtfString("jid");
		// An empty jid keeps the current session id, and login still counts as done.
		if(!string.IsNullOrEmpty(jid)){
			ScopeHolder.attr["session_id"] = jid;	
		}
		
		isInit = true;
	}
	
	public void SendLoadMessageChat(ChatMsgData data) {
        

		SelveLix.Data.UJObject uJObject = SelveLix.Data.UJObject.NewInstance();
		uJObject.PutInt("cha", 	data.Channel);
		uJObject.PutInt("mtype", 	data.MsgType);
		uJObject.PutUtfString("content", data.Content);
		uJObject.PutLong("stime", data.SendTime);
		uJObject.PutUtfString("fname", data.FromUserName);
		// A null ToUserName goes out as an empty string.
		if(null !=data.ToUserName)
		uJObject.PutUtfString("tname", data.ToUserName);
		else
		uJObject.PutUtfString("tname", string.Empty);
		
		uJObject.PutLong("fcid", data.FromUid);
		uJObject.PutLong("tlid", data.ToLid);
		uJObject.PutLong("tcid", data.ToUid);
		
        client.SendRequest(GetChatUrl(), CMD_SEND_CHAT_MESSAGE, uJObject, false, CMD_SEND_CHAT_MESSAGE);
        // Recorded right after sending, before any reply arrives, whatever the outcome.
        lastSendChatMsg = data;
	}
	
	private void LoadMessageChat(int cmd, SelveLix.Data.UJObject param) {
		
		// On success, a world message triggers a city resource reload and nothing is pushed. Any
		// other state falls through (-1 with extra logging) and pushes the message object the
		// reply carries, if there is one.
		int state = param.GetInt("state");
		if(state == 1) { 
			int channel = param.GetInt("channel");
			switch(channel)
			{
				case ChatChannel.CHANEL_WORLD:
					UserManager.Instance.SendLoadCityResource();
					break;	
				default:
					break;
			}
			return;
		} else if(state == -1){
			Debug.Log("LoadMessageChat state : "  + state);
			Debug.Log("LoadMessageChat msg : "  + param.GetUtfString("msg"));
		}
		
		//拿聊天数据
		SelveLix.Data.UJObject ujmsg = param.GetUJObject("msg");
		if(null != ujmsg)
		{
			ChatMsgData chatMsg = new ChatMsgData();
			chatMsg.LoadFromUJObject(ujmsg);
			
			switch (chatMsg.Channel) 
			{
				case ChatChannel.CHANEL_WORLD:
					PushWorldChat(chatMsg);
					break;
				case ChatChannel.CHANEL_LEAGUE:
					PushLeagueChat(chatMsg);
					break;
  				case ChatChannel.CHANEL_PRIVATE:
  					PushPrivateChat(chatMsg);
  					break;
 				case ChatChannel.CHANEL_NOTICE:
  					break;
 				default:
  					break;
  			}
		}
	}
	
	/// <summary>
	/// Does nothing when needAdd is false, so a message is announced only if it was also stored. Id
	/// carries the channel and Data carries the message.
	/// </summary>
	private void CallChatChangeEvent(int channel , ChatMsgData data,bool needAdd)
	{
		if(!needAdd)
		{
			return ;
		}
		
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Id = channel;
		args.Data = data;
		
		if(chatChangeShowFunction != null)
		{
			chatChangeShowFunction(this,args);
		}
	}
	
	public void AddWorldChatFireEvent(int channel , ChatMsgData data,bool needAdd)
	{
		if(needAdd)
		{
			AddListByCapacity(worldList,data);
		}
		CallChatChangeEvent(channel, data, needAdd);
	}
	
	/// <summary>
	/// League and private messages are also appended to worldList, which makes it a combined feed
	/// of all three channels.
	/// </summary>
	public void AddLeagueChatFireEvent(int channel , ChatMsgData data,bool needAdd)
	{
		if(needAdd)
		{
			AddListByCapacity(leagueList,data);
			AddListByCapacity(worldList,data);
		}
		CallChatChangeEvent(channel, data, needAdd);
	}
	
	public void AddPrivateChatFireEvent(int channel , ChatMsgData data,bool needAdd)
	{
		if(needAdd)
		{
			AddListByCapacity(privateList,data);
			AddListByCapacity(worldList,data);
		}
		CallChatChangeEvent(channel, data, needAdd);
	}
	
	/// <summary>
	/// needAdd is false for messages whose FromUid is the player's own CityId, so those are neither
	/// stored nor announced.
	/// </summary>
	private void PushWorldChat(ChatMsgData data)
	{
		AddWorldChatFireEvent(
			ChatChannel.CHANEL_WORLD,
			data, 
			data.FromUid != UserManager.Instance.playerInfo.CityId );
	}
	 
	private void PushLeagueChat(ChatMsgData data)
	{
		AddLeagueChatFireEvent(	
			ChatChannel.CHANEL_LEAGUE,
			data, 
			data.FromUid != UserManager.Instance.playerInfo.CityId );
	}
	
	private void PushPrivateChat(ChatMsgData data)
	{
		AddPrivateChatFireEvent(
			ChatChannel.CHANEL_PRIVATE,
			data, 
			data.FromUid != UserManager.Instance.playerInfo.CityId );
	}
			
	/// <summary>
	/// Keeps at most 30 entries when fed only through here. With 30 entries, the oldest at index 0
	/// is dropped before the add, so 30 becomes 29 and then 30 again.
	/// </summary>
	public void AddListByCapacity(List<ChatMsgData> list, ChatMsgData msgData) {
		if (list.Count > 29) {
			list.RemoveAt(0);
		}
		list.Add(msgData);
	}
	
	/// <summary>
	/// Replaces every current subscriber, including any panel added through
	/// AddChangeShowUIEventHandler.
	/// </summary>
	public void SetChangeShowUIEventHandler(Util.UIEventHandler del)
	{
		this.chatChangeShowFunction = del;
	}
	
	public void AddChangeShowUIEventHandler(Util.UIEventHandler del)
	{
		this.chatChangeShowFunction += del;
	}
	
	public void RemoveChangeShowUIEventHandler(Util.UIEventHandler del)
	{
		this.chatChangeShowFunction -= del;
	}
	
	/// <summary>
	/// These return the live lists, so changes made by callers affect the stored messages.
	/// </summary>
	public List<ChatMsgData> LeagueList {
		get {
			return this.leagueList;
		}	
	}

	public List<ChatMsgData> PrivateList {
		get {
			return this.privateList;
		}	
	}
	
	public List<ChatMsgData> WorldList {
		get {
			return this.worldList;
		}	
	}
	
	/// <summary>
	/// Returns the newest entry of the combined feed, or null when it is empty.
	/// </summary>
	public ChatMsgData GetLastWorldListMsg()
	{
		if(null == this.worldList)
		{
			Debug.Log("GetLastWorldListMsg worldList == null");
			return null;
		}
		
		if( this.worldList.Count == 0)
		{
			Debug.Log("GetLastWorldListMsg worldList.Count == 0");
			return null;
		}
		return this.worldList[this.worldList.Count-1];
		
	}
	
	public ChatMsgData LastSendChatMsg {
		get {
			return this.lastSendChatMsg;
		}	
	}
	
	/// <summary>
	/// Adds one local notice to worldList on the first call while FirtRun is true. The change event
	/// is not fired, so subscribers are not told about it.
	/// </summary>
	public void FirstRunAddCashInfo ()
	{
		if(firtRun)
		{
			firtRun = false;
			ChatMsgData data = new ChatMsgData();
			data.MsgType = ChatChannel.MSG_TYPE_NOTICE;
			data.Channel = ChatChannel.CHANEL_WORLD;
			data.Content = I18NManager.Instance.GetProp("chat.world.not.enouth.cash");
			data.SendTime = UserManager.GetCurTime();
			AddListByCapacity(worldList,data);
		}
		
	}
	
	public ChatMsgData ChatLastNoticeMsg {
		get {
			return this.chatLastNoticeMsg;
		}	
	}
	
	/// <summary>
	/// Empties the three lists and the last notice; lastSendChatMsg and the sync timing stay as
	/// they are.
	/// </summary>
	public void  ClearChatCache()
	{
		worldList.Clear ();
		leagueList.Clear ();
		privateList.Clear ();
		if(chatLastNoticeMsg != null)
		{
			chatLastNoticeMsg = null;		
		}
	}
}

/// <summary>
/// Orders longs in ascending order and treats equal values as greater, so it never reports two keys
/// as equal.
/// </summary>
class MyLongComparer : Comparer<long>
{
	public MyLongComparer()
	{ }

	public override int Compare(long x, long y)
	{
		long r = x - y;
		if (r < 0)
		{
			return -1;
		}
		else
		{
			return 1;
		}
	}
}
