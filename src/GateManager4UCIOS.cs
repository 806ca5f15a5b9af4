/*
 * Declares listener keys and default channel settings for a GateEntry subclass. It defines no
 * methods, so none of these fields are read within this class.
 */
using SelveLix;
using SelveLix.Data;
using System.Security.Cryptography;

public class GateManager4UCIOS : GateEntry
{

    private static readonly int LK_LOGIN_GATE = -105;
    private static readonly int LK_LOGIN_ACCOUNT = -100;


    private NetClient client;
    private bool inited;

    private string gateUrl = "http://bl.91.gate.example/";
    private string appName = "sg_add";
    private string channel = "UC";
    private string url = string.Empty;
    private string license = "first";
    private string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";
    private bool needCheckAcc = true;
}
