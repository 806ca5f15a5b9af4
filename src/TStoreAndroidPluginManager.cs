/*
 * Starts an Android store payment activity and turns its string replies into Unity-side callbacks.
 * Pay passes the product id, name and transaction id along with fixed app and server settings to
 * RalvotraAndroidPlugin.StartActivity. _PayCallBack fires PayCallBack, while _CallBackTest and
 * _OnError fire OtherCallBack. Every handler clears its callback after one use, so callers must
 * set it again before each request. _OnError parses its "key=value&..." message with Str2Dic. Only
 * an initialisation failure shows a localized tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TStoreAndroidPluginManager : MonoBehaviour {
	
	public static AndroidJavaObject tsAndroidPluginJava;
	
	/// <summary>
	/// This is a one-shot callback: _PayCallBack clears it right after invoking it.
	/// </summary>
	public static System.Action PayCallBack;

    public static System.Action OtherCallBack;

	
	private const int HND_ERR_INIT                  = 1999;     // 초기화 작업을 서버로 부터 가져오는 작업 실패
	private const int HND_ERR_AUTH                  = 2000;     // 인증 실패
	private const int HND_ERR_ITEMINFO              = 2001;     // 전체 아이템 가져오기 실패
	private const int HND_ERR_ITEMQUERY             = 2002;     // 아이템 구매 확인 실패
	private const int HND_ERR_ITEMPURCHASE          = 2003;     // 아이템 구매 실패
	
	public static TStoreAndroidPluginManager tsPluginManager;
	
	/// <summary>
	/// The manager is looked up once and then cached. The method returns null if no
	/// TStoreAndroidPluginManager exists in the scene.
	/// </summary>
	public static TStoreAndroidPluginManager Instance()
	{
		if( tsPluginManager == null )
		{
			tsPluginManager = (TStoreAndroidPluginManager)FindObjectOfType( typeof(TStoreAndroidPluginManager) );
		}
		return tsPluginManager;
	}


	private string AppID = "TSTORE_APP_ID";
	private string BP_IP = "203.0.113.10";
	private string BP_Port = "8382";
	
	void Awake()
	{
		DontDestroyOnLoad(this);
		gameObject.name = "TStoreManager";
	}

	public void Pay(string pID, string pName, string pTid)
	{
		// In the macOS editor a tip is shown instead and no activity is started.
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
            TipBoxCtrl.Instance.Show("qing yong shou ji zhi fu!  xie xie!");
            return;
		}
		RalvotraAndroidPlugin.StartActivity("com.tstore.dev.sg.TStoreAndroidPlugin", "2", string.Empty, new string[]{ pID, pName, pTid, BP_IP, AppID, BP_IP, BP_Port });
	}

	void _CallBackTest(string message)
	{
        if(OtherCallBack!=null)
        {
            OtherCallBack();
            OtherCallBack = null;
        }

		Debug.Log("==============================_CallBackTest:" + message );
	}

	void _PayCallBack(string message)
	{
        Debug.Log("pay call back UNITY:"+message);
		if (PayCallBack != null) {
			PayCallBack();		
			PayCallBack = null;		
		}
	}

    void _OnError(string message)
    {
        Dictionary<string, string> dic = Str2Dic(message);
        // The switch reads the "value" entry, and "code" is parsed but not used. The message
        // "code=5&value=1999" shows the init-failed tip. A missing key throws
        // KeyNotFoundException, and a non-numeric value throws FormatException.
        int successCode = Int32.Parse( dic["value"]);
        int errCode = Int32.Parse(dic["code"]);
        switch (successCode)
        {
            case HND_ERR_INIT:
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("tstore.android.init.failed"));
                break;
            case HND_ERR_AUTH:
                break;
            case HND_ERR_ITEMQUERY:
                break;
            case HND_ERR_ITEMINFO:
                break;
            case HND_ERR_ITEMPURCHASE:
                break;
            default:
                break;
        }

        // OtherCallBack runs for every error code, not just the ones with cases above, and is then
        // cleared.
        if (OtherCallBack != null)
        {
            OtherCallBack();
            OtherCallBack = null;
        }
    }

    /// <summary>
    /// The method splits on '&amp;' and then on '=', keeping only the first two parts of each pair.
    /// "a=1&amp;b=2=3&amp;c" gives {a:1, b:2}: the part "c" has no '=' and is dropped. A repeated
    /// key keeps its last value.
    /// </summary>
    public static Dictionary<string,string> Str2Dic(string str)
    {
        Debug.Log("// "+str);
        Dictionary<string, string> attr = new Dictionary<string, string>();
        string[] ss = str.Split('&');
        foreach (string s in ss)
        {
            if(string.IsNullOrEmpty(s))
            {
                continue;
            }
            string[] detail = s.Split('=');
            if (detail.Length > 1)
            {
                attr[detail[0]] = detail[1];
            }
        }
        foreach (string k in attr.Keys)
        {
            Debug.Log("== " + k + "/" + attr[k]);
        }
        return attr;
    }


}
