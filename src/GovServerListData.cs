/*
 * Describes one entry of a server list, filled field by field from a server object by
 * LoadFromUJObject and editable through setters afterwards. Two helpers turn raw flags into
 * booleans: IsNewServer reads the new-server flag, and IsCloseServer compares the state field with
 * the closed value from Protocol.
 */
using SelveLix.Data;
using UnityEngine;

/// <summary>
/// 连服列表数据。不涉及登录，区分登录服，区服列表一样
/// </summary>
public class GovServerListData
{
	//服务器唯一标识
	private int sid;	
	//服务器标识ID
	private int appid;
	//服务器名称
	private string serverName;
	//IP地址
	private string ipAddress;
	//端口
	private string port;
	//描述
	private string desc;
	//开服时间，排序用
	private int sort;
	//所连接的服务器id
	private int serverId;
	//服务器状态 1-畅通 2-满载 3-火爆 4-维护
	private int serverState;
	//是否是新服 1-新服 0-老服
	private int newServerIndex;
	//1-关闭 
	private int state;

	public GovServerListData ()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		sid = param.GetInt("sid");
		appid = param.GetInt("appid");
		serverName = param.GetUtfString("name");
		ipAddress = param.GetUtfString("ipaddress");
		// Port is read as a UTF string, not an int, so any numeric use needs a parse by the
		// caller.
		port = param.GetUtfString("port");
		desc = param.GetUtfString("desc");
		sort = param.GetInt("sort");
		serverId = param.GetInt("serverid");
		serverState = param.GetInt("serverstate");
		// The "newflag" key feeds newServerIndex, which IsNewServer tests.
		newServerIndex = param.GetInt("newflag");
		state = param.GetInt("state");
	}

	public int Appid {
		get {
			return appid;
		}
		set {
			appid = value;
		}
	}
	
	public string Desc {
		get {
			return desc;
		}
		set {
			desc = value;
		}
	}

	public string IpAddress {
		get {
			return ipAddress;
		}
		set {
			ipAddress = value;
		}
	}
	
	public int NewServerIndex {
		get {
			return newServerIndex;
		}
		set {
			newServerIndex = value;
		}
	}

	public string Port {
		get {
			return port;
		}
		set {
			port = value;
		}
	}
	
	public int ServerId {
		get {
			return serverId;
		}
		set {
			serverId = value;
		}
	}

	public string ServerName {
		get {
			return serverName;
		}
		set {
			serverName = value;
		}
	}

	public int ServerState {
		get {
			return serverState;
		}
		set {
			serverState = value;
		}
	}

	public int Sid {
		get {
			return sid;
		}
		set {
			sid = value;
		}
	}

	public int Sort {
		get {
			return sort;
		}
		set {
			sort = value;
		}
	}

	public int State {
		get {
			return state;
		}
		set {
			state = value;
		}
	}
	
	/// <summary>
	/// True only for a flag of exactly 1; 0 and any other value count as an old server.
	/// </summary>
	public bool IsNewServer()
	{
		return newServerIndex == 1;
	}
	
	/// <summary>
	/// This tests the separate "state" key against SERVER_ISCLOSED, not the load level held in
	/// serverState.
	/// </summary>
	public bool IsCloseServer()
	{
		return state == (int)Protocol.SERVER_STATE.SERVER_ISCLOSED;
	}
}
