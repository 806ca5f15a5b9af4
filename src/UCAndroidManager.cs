using System;
using UnityEngine;

/// <summary>
/// Holds only result codes and static callbacks; nothing in this class invokes them.
/// </summary>
public class UCAndroidManager : MonoBehaviour
{
	public const int UC_SUCCESS = 0;
	public const int UC_NO_INIT = -10;    /**< 'euSdkInit' not called yet*/
	public const int UC_NO_LOGIN = -11;   /**< 'login' not called yet*/
	/// <summary>
	/// 0 is success and the shown failure codes are negative; -500 stands apart from the -10 and
	/// -11 setup errors.
	/// </summary>
	public const int UC_PAY_USER_EXIT = -500;/**< 玩家退出 */
	
	/* 版本检查回调 */
	public static System.Action<int, int?> versionUpdateCallback;
	/**
    * 会话失效回调。此回调中返回失败时，开发者需要重新调用
    * login接口实现重新登录。也可调用 logout接口实现退出效果，
    * 建议开发者调用退出接口。若果返回退出界面，开发者需要区
    * 分游戏进入时是否为用户直接操作。
	 */
	public static System.Action sessionInvalidCallback;
	/* 购买优币 */
	public static Action<int> buyUCCallback;
	
	/* 购买商品 */
	public static Action<int> buySuccessCallback;
	/* 登录状态，登录成功后，SDK除中心模式外不会再弹出登录界面 */
	public static System.Action<bool> loginStatusCallBack;
	public static System.Action<int,string> loginCallback;

	public static System.Action initCallBack;

	public static System.Action<int> payCallBack;
	
	public static System.Action<int> gameCenterCallBack;
}
