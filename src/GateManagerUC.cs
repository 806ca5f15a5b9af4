/*
 * Declares a GateEntry subclass holding result constants, gate and account link keys, and default
 * gate, app, channel and numeric id settings; it defines no methods.
 */
using UnityEngine;

public class GateManagerUC : GateEntry
{
	public const int UC_LOGIN_EXIT = -600;
	public const int UC_LOGIN_SUCCESS = 0;
	public const int UC_NO_INIT = -10;
	static readonly int LK_LOGIN_GATE = -105;
	static readonly int LK_LOGIN_ACCOUNT = -100;
	
	SelveLix.NetClient client;
	bool inited=false;
	string gateUrl = "http://gate-b.example/";
	string appName = "sg_add";
	string channel = "UC";
	string url = string.Empty;
	string license = "first";
	string uuid = "00000000-0000-0000-0000-000000000000";
	int cpId = 0;
	int gameId = 0;
	int serverId = 0;
	bool needCheckAcc = true;
}
