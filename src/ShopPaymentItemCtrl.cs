/*
 * Fills one row of the shop payment list. UpdateItem receives a ShopProductData and the buy
 * handler through ChangeUIEventArgs. It writes the price, name and description, loads the icon
 * texture and hides the hot badge for products that are not hot. It then binds the cost button,
 * storing this row in the button's Data so the handler can get back to the product.
 */
using UnityEngine;

public class ShopPaymentItemCtrl : AbstractCommonListItemCtrl {
	
	public SimpleSprite buyIcon;
	
	public UIButton hotBtn;
	
	public SpriteText consumption;
	
	public UIButton costBtn;
	
	public SpriteText desc;
	
	public SpriteText jadeText;
	
	public SpriteText jadeLeft;
	
	private ShopProductData shopProductData;
	
	private long proid;
	
	public long Proid
	{
		get{ return proid; }
		set{ proid = value; }
	}
	
	private EZValueChangedDelegate buyPressedHandler;
	
	public ShopProductData ShopProductData
	{
		get{ return shopProductData; }
	}
	
	protected override void  Init (object sender, ChangeUIEventArgs args)
	{
	}
	
	protected override void  UpdateItem (object sender, ChangeUIEventArgs args)
	{
		jadeLeft.Text = I18NManager.Instance.GetProp("shop.buy.cash.left");
		shopProductData = args.Data as ShopProductData;
		// This is the delegate ShopTabCtrl puts in SendDelegate, which is OnCostBtnPressed.
		buyPressedHandler = args.SendDelegate as EZValueChangedDelegate;
		costBtn.Text = I18NManager.Instance.GetProp("shop.costbtn.text");
		GameManager instance = GameManager.GetInstance();
		
		consumption.Text   = "[#000000]" + ShopProductData.BuyPrice + "CNY";
		desc.Text   		= "[#000000]" + ShopProductData.Name;
		jadeText.Text 		= "[#000000]" + ShopProductData.Desc;
		
		Texture2D texture2D = null;
		// A ShopIcon of 5 loads shop/payment/ico/5. A ShopIcon of 0 falls back to
		// shop/payment/ico/1.
		if(ShopProductData.ShopIcon !=0){
			texture2D = Resources.Load("shop/payment/ico/"+ShopProductData.ShopIcon) as Texture2D;
		}else{
			texture2D = Resources.Load("shop/payment/ico/"+1) as Texture2D;
		}
		buyIcon.renderer.materials[0].mainTexture = texture2D;
        buyIcon.SetUVs(Rect.MinMaxRect(0,0,1,1));

		if(!ShopProductData.isHot()) {
			HideTransform(hotBtn.transform,true);	
		}
		
		//每一个元素的事件
		costBtn.Data = this;
		costBtn.SetValueChangedDelegate(buyPressedHandler);
	}
}
