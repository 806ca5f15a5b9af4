/*
 * Declares result-code constants, listener keys, channel settings and numeric ids for a GateEntry
 * subclass. The class defines no methods, so only its public constants are usable from outside.
 */
using SelveLix;
using SelveLix.Data;
public class GateManagerMI : GateEntry
{

    public const int UC_LOGIN_EXIT = -600;
    public const int UC_LOGIN_SUCCESS = 0;
    public const int UC_NO_INIT = -10;

    private static readonly int LK_LOGIN_GATE = -105;
    private static readonly int LK_LOGIN_ACCOUNT = -100;

    private NetClient client;
    private bool inited;

    private string gateUrl = "http://bl.91.gate.example/";
    private string appName = "sg_add";
    private string channel = "MI";
    private string url = string.Empty;
    private string license = "first";
    private string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";
    private int cpId = 742;
    private int gameId = 500530;
    private int serverId = 1403;
    private bool needCheckAcc = true;
}
