/*
 * Wraps a Java plugin object for the TWM store. Public methods forward login, registration,
 * product queries and payments to it. The underscore methods take string results, parse them with
 * Util.Str2Dic, and update cached lists or fire the static callbacks. Awake records the instance
 * and keeps it across scenes. Start registers this object's name as the callback handler, sets the
 * channel and sends the CPI touch. The cached product and card lists answer hasProduct,
 * isStoreCard and getStoreCard. Every Java call returns early when not running on Android.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TWMAndroidPlugin : MonoBehaviour
{
	private static TWMAndroidPlugin mInstance;
	private static AndroidJavaObject _plugin;
	
	public static Action<string> loginDel;
	/// <summary>
	/// productList and cardList stay null until _getProductList receives the matching key. Until
	/// then every lookup below finds nothing.
	/// </summary>
	private List<TWMStoreProduct> productList;
	private List<TWMStoreCard> cardList;

	public static Action endWaitCallback;
	/// <summary>
	/// The pay result handlers only ever pass true. A failed state produces no call at all.
	/// </summary>
	public static Action<bool> payCallback;
	
	public static TWMAndroidPlugin Instance()
	{
		if(mInstance != null)
		{
			mInstance = (TWMAndroidPlugin)FindObjectOfType(typeof(TWMAndroidPlugin));
			if(mInstance == null)
			{
				Debug.LogWarning("TWMAndroidPlugin not gound");
			}
			// _plugin is set only here, so the forwarding methods depend on Instance() having run
			// first, as Start does before its first Java call.
			_plugin = RalvotraAndroidPlugin.InvokeClazzStaticMethod("cn.dranenex.sg.SanguoTWMAndroidPlugin","instance");
        }
        return mInstance;
		
	}
	
	void Awake()
	{
		mInstance = this;
		DontDestroyOnLoad(this.gameObject);
	}
	
	void Start () 
	{
		Debug.Log("TWMAndroidPlugin Start: " + gameObject.name);
		// These calls run in order: handler name, then channel, then CPI touch. Each Instance()
		// call also refreshes _plugin.
		Instance().SetCallbackHandler(gameObject.name);
		Instance().SetChannel(ScopeHolder.globalAttr["current_stype"] );
		HiirTouchCpi();
	}
	/// <summary>
	/// 调用此方法让应用商店告知IDFA(仅限Google OS)。
	/// </summary>
	private void HiirTouchCpi()
	{
		Dictionary<SType, string[]> dic = new Dictionary<SType, string[]>();
		dic[SType.ANDROID_TWM_GOOGLE] = new string[] {"CPI_APP_ID", "CPI_SECRET"};
		// The value of ScopeHolder.globalAttr["current_stype"] must be an SType member name, or
		// Enum.Parse throws ArgumentException. Only ANDROID_TWM_GOOGLE has an entry in dic, so
		// every other type skips the touch.
		SType type = (SType)(int)Enum.Parse(typeof(SType), ScopeHolder.globalAttr["current_stype"]);
		if (dic.ContainsKey(type))
		{
			touchCpi(dic[type][0],dic[type][1]);
		}
	}
	/// <summary>
	/// 检查是否为有效的商品ID。
	/// </summary>
	/// <returns><c>true</c>是商品ID是有效的， <c>false</c>商品Id可能是错误的.</returns>
	/// <param name="productId">商品ID.</param>
	public bool hasProduct(string productId)
	{
		// Store cards are checked first and then products. Entries with a null id never match. The
		// result is false while both lists are unloaded.
		Debug.Log(" check prod id " + productId);
		if (cardList != null)
		{
			foreach (TWMStoreCard card in cardList)
			{
				if (card.id != null && card.id.Equals(productId))
				{
					return true;
				}
			}
		}
		if (productList != null)
		{
			foreach(TWMStoreProduct prod in productList)
			{
				if (prod.productIdentifier != null && prod.productIdentifier.Equals(productId))
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// 检查是否为有效的商品ID。(商店卡)
	/// </summary>
	/// <returns><c>true</c>是商品ID是有效的， <c>false</c>商品Id可能是错误的.</returns>
	/// <param name="productId">商品ID.</param>
	public bool isStoreCard(string productId)
	{
		if (cardList != null)
		{
			foreach (TWMStoreCard card in cardList)
			{
				if (card.id != null && card.id.Equals(productId))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first card whose id equals productId, or null if there is no match or cardList
	/// is not loaded yet.
	/// </summary>
	public TWMStoreCard getStoreCard(string productId)
	{
		if (cardList != null)
		{
			foreach (TWMStoreCard card in cardList)
			{
				if (card.id != null && card.id.Equals(productId))
				{
					return card;
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Unitys the message.
	/// </summary>
	/// <param name="name">接收回调方法的unity gameobject名</param>
	public void SetCallbackHandler(string name)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		_plugin.Call("setCallbackHandler",name);
	}
	/// <summary>
	/// Sets the channel.
	/// </summary>
	/// <param name="name">Name.</param>
	public void SetChannel(string name)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		_plugin.Call("setChannel",name);
		
	}
	/// <summary>
	/// 设置区服信息
	/// </summary>
	/// <param name="serverId">区ID</param>
	/// <param name="roleId">玩家ID</param>
	public void SetRoleServer(string serverId,string roleId) 
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		_plugin.Call("setServerRole",serverId,roleId);
		
	}
	/// <summary>
	/// 玩家进入登陆页面
	/// </summary>
	public void Login(bool back)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		_plugin.Call("login",back);
		
	}
	/// <summary>
	/// 玩家进入注册页面
	/// </summary>
	public void Register(bool showBackBtn)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		Debug.Log("register " + showBackBtn);
		// The registration page title comes from the localization key "twm.reg.title".
		_plugin.Call("register",showBackBtn,I18NManager.Instance.GetProp("twm.reg.title"));
	}
	/// <summary>
	/// 获取商品列表
	/// </summary>
	public void getProductList()
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		_plugin.Call("getProductList");
		Debug.Log("getProductList ");
	}
	/// <summary>
	/// 购买道具
	/// </summary>
	/// <param name="productId">商品ID</param>
	public void smarketPay(string productId)
	{
		Debug.Log("smarketPay " + productId);
		if (Application.platform != RuntimePlatform.Android)
			return;
		_plugin.Call("smarketPay",productId);
	}
	public void storeCardPay(string cardName,string cardId)
	{
		Debug.Log("storeCardPay " + cardName + "/" + cardId);
		if (Application.platform != RuntimePlatform.Android)
			return;
		_plugin.Call("storeCardPay",cardName,cardId);
	}
	/// <summary>
	/// 购买道具
	/// </summary>
	/// <param name="productId">产品Id</param>
	public void ShowPayList(string productId)
	{
		Debug.Log("showPayList " + productId);
		if (Application.platform != RuntimePlatform.Android)
			return;
		_plugin.Call("showPayList",productId);
	}
	
	private void _loginResult(string result)
	{
		// loginDel stays set after it fires, unlike endWaitCallback and the callbacks of the other
		// managers.
		if (loginDel != null)
		{
			loginDel(result);
		}
	}
	private void _getProductList(string result)
	{
		Debug.Log("_getProductList " + result);
		// A result lacking "prodlist" or "cardlist" leaves that cached list unchanged. A key
		// present with an empty value sets the list to null, because fromJson returns null for
		// empty input.
		Dictionary<string, string> dic = Util.Str2Dic(result);
		if (dic.ContainsKey("prodlist"))
		{
			productList = TWMStoreProduct.productsFromJson(dic["prodlist"]);
		}
		if (dic.ContainsKey("cardlist"))
		{
			cardList = TWMStoreCard.fromJson(dic["cardlist"]);
		}
	}
	private void _endWait()
	{
		// endWaitCallback is one-shot and is cleared after the call.
		if (endWaitCallback != null)
		{
			endWaitCallback();
			endWaitCallback = null;
		}
	}
	private void _googleIAPPayResult(string result)
	{
		Debug.Log("_googleIAPPayResult " + result);
		Dictionary<string, string> dic = Util.Str2Dic(result);
		// Each pay channel has its own success state: "120" here, "100" for IPS and "110" for
		// store cards. For "state=120&..." payCallback(true) runs. A result with no "state" key
		// throws KeyNotFoundException.
		if (dic["state"].Equals("120"))
		{
			if (payCallback != null)
			{
				payCallback(true);
			}
		}
	}
	private void _IPSPayResult(string result)
	{
		Debug.Log("_IPSPayResult " + result);
		Dictionary<string, string> dic = Util.Str2Dic(result);
		if (dic["state"].Equals("100"))
		{
			if (payCallback != null)
			{
				payCallback(true);
			}
		}
	}
	private void _storeCardPayResult(string result)
	{
		Debug.Log("_storeCardPayResult " + result);
		Dictionary<string, string> dic = Util.Str2Dic(result);
		if (dic["state"].Equals("110"))
		{
			if (payCallback != null)
			{
				payCallback(true);
			}
		}
	}
	
	/// <summary>
	/// 调用此方法让应用商店告知IDFA(仅限Google OS)。
	/// </summary>
	/// <param name="appid">广告點識別編號</param>
	/// <param name="secret">廣告點安全校驗碼</param>
	public void touchCpi(string appid, string secret)
	{
		Debug.Log("touchCpi " + appid);
		if (Application.platform != RuntimePlatform.Android)
			return;
		// The Java method name is "hiiirTouchCpi", which is spelled differently from this C#
		// method.
		_plugin.Call("hiiirTouchCpi",appid,secret);
	}
}
