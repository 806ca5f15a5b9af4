/*
 * Connects Unity to two Android in-app purchase activities, chosen by the string "OLLEH" or "LGU".
 * Instance(str) finds the scene's manager and builds the matching Java object. The
 * UnityCall_Purchase_* methods start the purchase activity, passing a function tag and the product
 * id. unityCall_PurchaseBuyCallBack takes the reply, splits it into a code and a message, and
 * hands them to PayCallBack. Set PayCallBack before each purchase, because the reply clears it
 * after its first use.
 */
using System;
using UnityEngine;

public class OLLEH_KTIAP_PluginManager : MonoBehaviour
{
	public static Action OtherCallBack ;

	public static Action<string, string> PayCallBack ;

	public static AndroidJavaObject Olleh_LGU_Plugin;

	/// <summary>
	/// This is the separator for purchase replies. Only the first two parts of a reply are read.
	/// </summary>
	private char[] spliter = new char[] { '=' };

	public string pcode = string.Empty;

	public string pmsg = string.Empty;

	private string purchasestr = string.Empty;

	private string purchasePId = string.Empty;

	public static OLLEH_KTIAP_PluginManager miPluginManager;

	// Use this for initialization
	void Start() { }
	
	// Update is called once per frame
	void Update() { }

	void Awake()
	{
		// The manager survives scene loads, and the rename gives it the same fixed object name in
		// every scene.
		DontDestroyOnLoad(this);
		gameObject.name = "GamObjRecieveMsg";
	}

	/// <summary>
	/// str only matters while miPluginManager is null. Once a manager is found, later calls return
	/// it and ignore str. Any value other than "OLLEH" or "LGU" leaves Olleh_LGU_Plugin as it was.
	/// </summary>
	public static OLLEH_KTIAP_PluginManager Instance(string str)
	{
		if (null == miPluginManager) {
			miPluginManager = FindObjectOfType(typeof(OLLEH_KTIAP_PluginManager)) as OLLEH_KTIAP_PluginManager;
			if (null == miPluginManager) {
				Debug.Log ("AndroidJavaObject miPluginManager  is null=================================");
			}
			if (str == "OLLEH") {
				Olleh_LGU_Plugin = RalvotraAndroidPlugin.CreateJavaObject ("com.example.ktinapp_test.KT_InApp_Test");		
			} else if (str == "LGU") {
				Olleh_LGU_Plugin = RalvotraAndroidPlugin.CreateJavaObject ("com.example.lgu_inapp_test.LGU_InAPP_Test");		
			}
			if (Olleh_LGU_Plugin == null) {
				Debug.Log ("AndroidJavaObject Olleh_LGU_Plugin  is null================================");
			}
		}
		return miPluginManager;
	}

	void unityCall_PurchaseBuyCallBack(string str)
	{ 
		// A reply of "0=OK" gives pcode "0" and pmsg "OK". A reply with no '=' has one part, so
		// strs[1] throws IndexOutOfRangeException.
		string[] strs = str.Split (spliter);
		pcode = strs [0];
		pmsg = strs [1];
		purchasestr = str;
		Debug.Log (str);

		if (PayCallBack != null) {
			PayCallBack (pcode, pmsg);
			PayCallBack = null;		
		}
	}	

	public void UnityCall_Purchase_KTIAP(string pId)
	{
		if (Application.platform == RuntimePlatform.Android) {
			purchasePId = pId;
			string func = "KT_APP_ID";
			RalvotraAndroidPlugin.StartActivity("com.example.ktinapp_test.KT_InApp_Test", "1", string.Empty, new string[] { func, pId });
			Debug.Log("*********UnityCall_Purchase_KTIAP(KT_APP_ID);*************");
		}
	}

	public void UnityCall_Purchase_LGU(string pId)
	{
		if (Application.platform == RuntimePlatform.Android) {
			purchasePId = pId;
			string func = "LGU_APP_ID";
			RalvotraAndroidPlugin.StartActivity ("com.example.lgu_inapp_test.LGU_InAPP_Test", "1", string.Empty, new string[]{ func, pId });
			Debug.Log ("*********UnityCall_Purchase_LGU(LGU_APP_ID);*************");
		}
	}
}
