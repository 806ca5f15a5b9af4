/*
 * Lists purchasable products on the shop tab and starts payments. Init sets titles and subscribes
 * to city-resource changes so the cash display follows the player's balance. UpdateContent handles
 * the product-list reply: it keeps products of one device type, sorts them by SortId and builds
 * one row per product with OnCostBtnPressed as the buy handler. A buy press checks the DuoKu
 * login, registers an order callback, then requests an order. When the order arrives, the code
 * locks requests, registers a pay callback and calls Pay. The pay callback releases the lock,
 * refreshes resources on success and always reports the order state to the server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shop tab control.
/// 1.加载礼包物品信息
/// 2.购买物品
/// </summary>

public class ShopTabCtrl : AbstractTabPanelCtrl
{
	
	public SpriteText mainPanelTitle;
	
	private ShopManagerPanelCtrl shopManagerPanelCtrl;
	
	private ShopPaymentItemCtrl selectShopPaymentItemCtrl;
	
    public SpriteText curJadeLeft;
	
    public IconAndContentCompCtrl curJade;
	
	
	#region prefab
	
	public GameObject shopPaymentItemPrefab;
	
	public CustomUIScrollList shopPaymentList;
	
	public SpriteText noContentShow;
	
	#endregion
	
	protected override void  Awake ()
    {
        base.Awake();
        shopManagerPanelCtrl = ManagerPanelCtrl as ShopManagerPanelCtrl;
    }
	
	public override void Init ()
	{
		base.Init();
		mainPanelTitle.Text = I18NManager.Instance.GetProp("shop.panel.0.title");
		curJadeLeft.Text    = I18NManager.Instance.GetProp("shop.nowcash.left");
		// Each resource-change event rewrites the cash figure from the event's CityResourceData.
		UserManager.Instance.AddCityResourceChangedEvent( (sender, args) =>
		{
			curJade.SetRightText("[#000000]" + (args.Data as CityResourceData).CashAmount);
		});
    }
	
	protected override void  LoadContent (object sender, ChangeUIEventArgs args)
	{
		
	}
	
	/// <summary>
	/// Counts cost-button presses for the log line only.
	/// </summary>
	int costBtnPressedCount = 0;
	protected override void  UpdateContent (object sender, ChangeUIEventArgs args)
	{
		int cmd = args.Id;
		switch(cmd)
		{
			case ShopManagerPanelCtrl.CMD_LOAD_PRODUCT_LIST:
			{
				
				ShopContentData  contentData = args.Data as ShopContentData;
				GameManager gameManager = GameManager.GetInstance();
				
				List<ShopProductData> sevenSownProductVecotry = contentData.AllShopProducts; 
				Debug.Log("contentData : " + contentData.AllShopProducts.Count);
				List<ShopProductData> shopProductDatas = new List<ShopProductData>();
				
				int deviceType =  Util.GetDeviceType();
			
				shopPaymentList.ClearList(true);	
				// The filter compares against the 1 assigned here, so only products whose
				// DeviceType is 1 are listed.
				deviceType =1;			    
				for(int i=0;i<sevenSownProductVecotry.Count;i++)
				{
					if(deviceType == sevenSownProductVecotry[i].DeviceType)
					{
						shopProductDatas.Add(sevenSownProductVecotry[i]);
					}
				}
				 // Sorts ascending, so SortIds 3, 1, 2 end up as 1, 2, 3.
				 shopProductDatas.Sort(delegate(ShopProductData x, ShopProductData y) {
					   return x.SortId-y.SortId;
									
				 });
			
				Debug.Log("CMD_LOAD_PRODUCT_LIST  shopProductDatas : " + shopProductDatas.Count);
				if(shopProductDatas.Count!=0)
				{
					noContentShow.Text = string.Empty;
					for(int i=0;i<shopProductDatas.Count;i++)
					{
						GameObject item = CreateShopPaymentItem(shopProductDatas[i],i);
						shopPaymentList.AddItem(item);
					}
				}else{
					noContentShow.Text = I18NManager.Instance.GetProp("shop.payment.list.nocontent");	
				}
				
				// Shows the cached cash amount after each list load.
				curJade.SetRightText("[#000000]" + UserManager.Instance.CityResourceData.CashAmount);
			}break;
		}
	}
	
	/// <summary>
	/// Waits one frame. If the login 4 pay stage entry equals 3, it removes that entry and presses
	/// buy on every row whose ProductID equals the pay item entry.
	/// </summary>
	IEnumerator TWMAutoBuy ()
	{
		yield return null;
		if(ScopeHolder.attr.ContainsKey("login 4 pay stage") && ScopeHolder.attr["login 4 pay stage"].Equals("3"))
		{
			TWMStoreGameCtrl storeKitGameCtrl = FindObjectOfType(typeof(TWMStoreGameCtrl)) as TWMStoreGameCtrl;
			ScopeHolder.attr.Remove("login 4 pay stage");
			Debug.Log(" pay get 4");
			for (int i = 0; i < shopPaymentList.Count; ++i)
			{
				ShopPaymentItemCtrl ctrl = shopPaymentList.GetItem(i).gameObject.GetComponent<ShopPaymentItemCtrl>();
				if(ctrl.ShopProductData.ProductID.Equals(ScopeHolder.attr["pay item"])){
					OnCostBtnPressed(ctrl.costBtn);
					Debug.Log(" pay get 5");
				}
			}
		}
	}
	
	/// <summary>
	/// 创建购买物品内容项
	/// </summary>
	/// <returns>
	/// The payment item.
	/// </returns>
	/// <param name='productData'>
	/// Product data.
	/// </param>
	/// <param name='index'>
	/// Index.
	/// </param>
	private GameObject CreateShopPaymentItem(ShopProductData productData,int index)
	{
		GameObject item = null;
		item = Instantiate(shopPaymentItemPrefab) as GameObject;
        ShopPaymentItemCtrl controller = item.GetComponent<ShopPaymentItemCtrl>();
		
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Data              = productData;
		args.Id                = index;
		args.SendDelegate      = OnCostBtnPressed;
		controller.InitItem(this, args);
		return item;
	}
	
	/// <summary>
	/// Raises the cost button pressed event.
	/// </summary>
	/// <param name='uiObj'>
	/// Ui object.
	/// </param>
	public void OnCostBtnPressed(IUIObject uiObj)
	{
		Debug.Log("OnCostBtnPressed : " + costBtnPressedCount++);
		// The row stored itself in the button's Data, which is read through IEZDragDrop.
		ShopPaymentItemCtrl theForm = ((IEZDragDrop)uiObj).Data as ShopPaymentItemCtrl;
		ShopProductData productDatas = theForm.ShopProductData;
		selectShopPaymentItemCtrl    = theForm;
		GameManager gameManager = GameManager.GetInstance();
		// Stays -1 until set at the FireSync step. The pay callback captures this variable, so it
		// sees the later value.
		int requestLocker = -1;

		DuoKuPlugin theDuoKuPlugin = DuoKuPlugin.Instance();
		
		// Without a DuoKu login a tip is shown and no order is requested.
		if(!theDuoKuPlugin.IsLogin())
		{
			
			string tip = I18NManager.Instance.GetProp("360.buy.message.unlogin");
			TipBoxCtrl.Instance.Show(tip);
			return;
		}
		
		// The handler is attached before SendLoadDranenexGetOrder runs, so it is in place when the
		// order reply comes back. The dictionary must hold orderid and prid.
		gameManager.severRequestDranenexOrderCallBack += (Dictionary<string,string> orderDic) =>{
			
			string orderId = orderDic["orderid"];
		    theDuoKuPlugin.OnPayCallBack += (string payResult) => 
		    {			
				RequestSyncLocker.Instance.OnHttpEnd(requestLocker);
				Debug.Log("OnPayCallBack==========================prid=" + orderDic["prid"]);
				// A result of 1 shows the success tip and reloads city resources. Any other value
				// skips both, but the order state is still sent.
				int result = int.Parse(payResult);
				if(result == 1){
					
					string tip1 = I18NManager.Instance.GetProp("duoku.pay.back");		
					TipBoxCtrl.Instance.Show(tip1);
					
					UserManager.Instance.SendLoadCityResource(false);
				}
				//无论成功失败都要通知服务器
				gameManager.SendRefreshOrderState(long.Parse(orderDic["prid"]));
			};
			
			// The locker id is read right after FireSync so that OnHttpEnd in the pay callback
			// releases that same lock.
			RequestSyncLocker.Instance.FireSync(-2,true);
			requestLocker = RequestSyncLocker.Instance.locker;
			
		
			
			Debug.Log("duokuPlugin.pay =========orderId=" + orderId + " price =" + productDatas.BuyPrice +  "");
			
			
			// The price is passed as a string, with order id, a fixed 1, description and name.
			theDuoKuPlugin.Pay(orderId,Convert.ToString(productDatas.BuyPrice),"1",productDatas.Desc,productDatas.Name);
		
		};
		
		gameManager.SendLoadDranenexGetOrder(productDatas.Gid,productDatas.ProductID, PaymentType.Gama);
				
	}
	
			
	public void OnConfirmBoxCallBack(int callBackCMD,object sender, ChangeUIEventArgs args,out bool destoryCallBack,out bool closePanel,ChangeUIEventArgs attr)
	{
		 // Both out parameters are cleared first because C# requires them assigned on every path.
		 // Commands 1 and 2 set both to true. Command 3 and any other value leave them false.
		 closePanel = destoryCallBack = false;
		 switch(callBackCMD)
		{
			case 1:{
				closePanel = destoryCallBack =true;
				break;
			}
			case 2:{
				closePanel = destoryCallBack =true;
				break;
			}
			
			case 3:{
				
				break;
			}
		}
	}
}
