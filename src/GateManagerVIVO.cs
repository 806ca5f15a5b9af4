/*
 * Declares a GateEntry subclass with gate and account link keys and default login settings, but no
 * methods.
 */
using UnityEngine;

public class GateManagerVIVO : GateEntry
{
	static readonly int LK_LOGIN_GATE = -105;
	static readonly int LK_LOGIN_ACCOUNT = -100;
	
	SelveLix.NetClient client;
	string gateUrl = "http://gate.example/";
	string appName = "sg_vivo";
	string channel = "vivoadd";
	string license = "first";
	string uuid = "00000000-0000-0000-0000-000000000000";
	string url = string.Empty;
	bool needCheckAcc = true;
}
