/*
 * Declares a token command code, listener keys, channel settings and a lazily created singleton
 * accessor. No login flow is defined in this class.
 */
using SelveLix;
using SelveLix.Data;
using System.Security.Cryptography;
using UnityEngine;

public class GateManagerGALVORIO : GateEntry
{
    private static readonly int CMD_C2G_TOKEN = 1099;
    private static readonly int LK_LOGIN_GATE = -105;
    private static readonly int LK_LOGIN_ACCOUNT = -100;


    private NetClient client;
    public static GateManagerGALVORIO gateManagerGalvoRio;
    private bool switchAccount;

    private string gateUrl = "http://bl.add.gate.example/";
    private string appName = "sg_galvorio";
    private string channel = "huaweiadd";
    private string license = "first";
    private string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";
    private string Appkey = "YOUR_APP_KEY";

    //Huawei平台待签名
    private string AppSecret = "YOUR_APP_SECRET";
    private string APPId = "YOUR_APP_ID";

    private bool needCheckAcc = true;

    #region GateManagerGalvoRio override methods
    public static GateManagerGALVORIO Instance()
    {
        // Returns the cached instance, else the first GateManagerGALVORIO found in the scene, else
        // a new GameObject named after the class with this component added. The result is cached
        // in the public static field, so later calls skip the search.
        if (null == gateManagerGalvoRio)
        {
            gateManagerGalvoRio = FindObjectOfType(typeof(GateManagerGALVORIO)) as GateManagerGALVORIO;
            if (null == gateManagerGalvoRio)
            {
                gateManagerGalvoRio = new GameObject("GateManagerGALVORIO").AddComponent<GateManagerGALVORIO>();
            }
        }
        return gateManagerGalvoRio;
    }
    #endregion
}
