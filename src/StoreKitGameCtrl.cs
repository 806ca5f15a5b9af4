/*
 * Holds a product-list code equal to the shop's, plus flags for recharge settings.
 */
using UnityEngine;
using SelveLix.Data;

public class StoreKitGameCtrl : MonoBehaviour
{
	public const int CMD_LOAD_PRODUCT_LIST = 1005;
	
	#region 充值开关
	public  const bool REAL_PHONE=false;
	public static bool isRealBuy = false;
	
	public static bool isCompleteInit = false;
	
	public bool isInit = false;
	#endregion
}
