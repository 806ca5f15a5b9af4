/*
 * Declares a token command code, listener keys, a switch-account flag, channel settings and key
 * fields for a GateEntry subclass. It defines no methods, so none of these are read within this
 * class.
 */
using SelveLix;
using SelveLix.Data;
using System.Security.Cryptography;

public class GateManagerOppo : GateEntry
{
    private static readonly int CMD_C2G_TOKEN = 1099;
    private static readonly int LK_LOGIN_GATE = -105;
    private static readonly int LK_LOGIN_ACCOUNT = -100;
    private NetClient client;
    private bool switchAccount;

    private string gateUrl = "http://bl.add.gate.example/";
    private string appName = "sg_oppo";
    private string channel = "oppoadd";
    private string license = "first";
    private string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";
    private string Appkey = "YOUR_APP_KEY";

    //Oppo平台待签名
    private string AppSecret = "YOUR_APP_SECRET";
    private string APPId = "YOUR_APP_ID";

    private bool needCheckAcc = true;
}
