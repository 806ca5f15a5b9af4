/*
 * Declares listener keys and default channel settings for a GateEntry subclass. It has no methods,
 * so nothing here reads these fields.
 */
using SelveLix;
using SelveLix.Data;

public class GateManagerLenovo : GateEntry
{
    private static readonly int LK_LOGIN_GATE = -105;
    private static readonly int LK_LOGIN_ACCOUNT = -100;

    private NetClient client;
    private string gateUrl = "http://bl.add.gate.example/";
    private string appName = "sg_lianxiang";
    private string channel = "lianxiangadd";
    private string license = "first";
    private string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";
    private string url = string.Empty;
    private bool needCheckAcc = true;
}
