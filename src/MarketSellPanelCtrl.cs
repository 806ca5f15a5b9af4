/*
 * Drives the market's sell tab. FlushContent stores a MarketSellData, fills the prices and resets
 * the sliders. Each slider scales to its resource group's Capacity. CaclResource shows stock minus
 * the chosen amount and gold plus the earnings. Confirm is enabled only when something is chosen
 * and city cash covers the fee. The panel subscribes to city resource changes in Start and
 * unsubscribes in OnDestroy.
 */
using UnityEngine;
using System;
using System.Text;

public class MarketSellPanelCtrl : MonoBehaviour {
	public SpriteText title;
	public UIButton confirmBtn;
	
	public SpriteText[] prices;
	public SpriteText[] nums;
	public SpriteText[] maxs;
	
	public UISlider[] sliders;

	public SimpleSprite[] icons;

	public SpriteText resFood;
	public SpriteText resWood;
	public SpriteText resJade;
	public SpriteText resGold;
	
	private MarketSellData marketSellData;
	private int foodAmount;
	private int woodAmount;
	private int costPrice;
	private const byte FOOD_GROUP = 0;
	private const byte WOOD_GROUP = 1;

	void OnDestroy()
	{
		marketSellData = null;
		UserManager.Instance.RemoveCityResourceChangedEvent (OnCityResourceChanged);
	}

	void Start ()
	{
		confirmBtn.SetValueChangedDelegate (OnConfirmBtnDown);
		for (int i = 0; i < this.sliders.Length; i++) {
			this.sliders[i].Data = i;
		}

		this.icons [0].renderer.materials [0].mainTexture = GetResPic (3);
		this.icons [0].SetUVs (Rect.MinMaxRect (0, 0, 1, 1));
		this.icons [1].renderer.materials [0].mainTexture = GetResPic (6);
		this.icons [1].SetUVs (Rect.MinMaxRect (0, 0, 1, 1));
		UserManager.Instance.AddCityResourceChangedEvent (OnCityResourceChanged);
	}

	private void OnCityResourceChanged (object sender, ChangeUIEventArgs args)
	{
		
		MarketManagerPanelCtrl marketBrenchCtrl = ResourceLoader.Instance.GetObjectOf<MarketManagerPanelCtrl> () as MarketManagerPanelCtrl;
		
		// The null check skips refreshes until sell data has arrived. Otherwise FlushContent runs
		// and also resets the sliders.
		if (marketBrenchCtrl.IsShowing && this.marketSellData != null) {
			
			CityResourceData cityResourceData = args.Data as CityResourceData;
			this.FlushContent (this.marketSellData);
		}
		
	}

	private Texture2D GetResPic (int type)
	{
		return Resources.Load ("citycrop/" + type) as Texture2D;
	}
	
	private void OnConfirmBtnDown (IUIObject uiObj)
	{
		MarketToSellData data = new MarketToSellData ();
		// Cash carries the fee, and the prices are each group's current sell price.
		data.Cash = this.marketSellData.Fee;
		data.Food = this.foodAmount;
		data.Wood = this.woodAmount;
		data.FoodPrice = this.marketSellData.GetSingleResource (FOOD_GROUP).SellPrice;
		data.WoodPrice = this.marketSellData.GetSingleResource (WOOD_GROUP).SellPrice;
		
		//Send message
		MarketBuildingCtrl buildingCtrl = FindObjectOfType (typeof(MarketBuildingCtrl)) as MarketBuildingCtrl;
		buildingCtrl.SendSellMessage (data,UserManager.Instance.playerInfo.CityId);
	}
	
	/// Flush content on the market panel.Usually called by MarketBuildingCtrl
	/// By attach data resource,flush content or window
	public void FlushContent (MarketSellData data)
	{
		this.marketSellData = data;
		this.title.Text = string.Format(I18NManager.Instance.GetProp("market.title"), data.Fee);
		this.confirmBtn.spriteText.Text = I18NManager.Instance.GetProp ("market.sell.confirm");
		int groupCount = this.marketSellData.MarketResources.Length;
		// One price row per market resource group, so prices and sliders need that many entries.
		for (byte groupIndex = 0; groupIndex < groupCount; groupIndex++) {
			this.prices [groupIndex].Text = string.Format (I18NManager.Instance.GetProp ("market.sell.item.price"), this.marketSellData.GetSingleResource (groupIndex).SellPrice);
			this.sliders [groupIndex].SetValueChangedDelegate (OnSliderValueChanged);
		}
		ResetSellInfo ();
	}
	
	/// <summary>
	/// Raises the value changed event.For slider sizes change;
	/// </summary>
	private void OnSliderValueChanged (IUIObject uiobj)
	{
		switch ((int)((UISlider)uiobj).Data) {
		case WOOD_GROUP:
			// The amount is ceil(value × Capacity), computed in decimal. For example, value 0.5
			// with capacity 101 gives 51. With a positive capacity, any nonzero slider value gives
			// at least 1.
			this.woodAmount = Convert.ToInt32 (Math.Ceiling ((decimal)this.sliders [1].Value * (decimal)this.marketSellData.GetSingleResource (WOOD_GROUP).Capacity));
			this.nums [1].Text = string.Format (I18NManager.Instance.GetProp ("market.sell.item.num"), woodAmount);
			break;
		case FOOD_GROUP:
			this.foodAmount = Convert.ToInt32 (Math.Ceiling ((decimal)this.sliders [0].Value * (decimal)this.marketSellData.GetSingleResource (FOOD_GROUP).Capacity));
			this.nums [0].Text = string.Format (I18NManager.Instance.GetProp ("market.sell.item.num"), foodAmount);
			break;
		}
		
		CaclResource ();
	}
	
	/// <summary>
	/// Caculate the rescource , flush resource show and caculate the price
	/// </summary>
	public void CaclResource ()
	{
		StringBuilder strBuffer = new StringBuilder ();
		costPrice = 0;
		// Shows the stock that will remain; for example, 100 held minus 30 sold shows 70.
		strBuffer.Append("[#000000]" + (this.marketSellData.CityResource.FoodAmount - foodAmount));
		this.resFood.Text = strBuffer.ToString ();
		// Earnings round up per resource, so a total of 1.2 becomes 2.
		costPrice += Convert.ToInt32 (Math.Ceiling (this.marketSellData.GetSingleResource (FOOD_GROUP).SellPrice * this.foodAmount));
		
		strBuffer.Remove (0, strBuffer.Length);
		strBuffer.Append("[#000000]" + (this.marketSellData.CityResource.WoodAmount - this.woodAmount));
		this.resWood.Text = strBuffer.ToString ();
		costPrice += Convert.ToInt32 (Math.Ceiling (this.marketSellData.GetSingleResource (WOOD_GROUP).SellPrice * this.woodAmount));

		strBuffer.Remove (0, strBuffer.Length);
		// Here costPrice holds the earnings, so it is added to current gold rather than
		// subtracted.
		strBuffer.Append("[#000000]" + (this.marketSellData.CityResource.GoldAmount + costPrice));
		this.resGold.Text = strBuffer.ToString ();
		// Zero of both disables confirm. Any nonzero amount enables it, provided cash covers the
		// fee.
		this.setConfirmBtnButtonState (! (this.foodAmount == 0 && this.woodAmount == 0));
	}
	
	private void setConfirmBtnButtonState (bool canBuy)
	{
		// Cash below the fee disables confirm regardless of canBuy.
		if (!HasCashToSell ()) {
			this.confirmBtn.controlIsEnabled = false;
			return;
		}
		this.confirmBtn.controlIsEnabled = canBuy;
	}
	
	/// <summary>
	/// Reset sell information
	/// </summary>
	public void ResetSellInfo ()
	{
		int length = this.sliders.Length;
		string num = "0";
		// Rows follow the sliders array, so marketSellData must hold a resource for every slider
		// index. Each max label shows that group's Capacity.
		for (byte i = 0; i < length; i++) {
			this.sliders [i].Value = 0;	
			this.nums [i].Text = string.Format (I18NManager.Instance.GetProp ("market.buy.item.num"), num);
			this.maxs [i].Text = "[#000000]" + this.marketSellData.GetSingleResource (i).Capacity;
		}
		this.woodAmount = this.foodAmount = this.costPrice = 0;
		
		CityResourceData cityData = this.marketSellData.CityResource;
		this.resFood.Text = "[#000000]" + Convert.ToString (cityData.FoodAmount);
		this.resWood.Text = "[#000000]" + Convert.ToString (cityData.WoodAmount);
		// Cash shows in red when it is below the fee, which is the case where confirm stays
		// disabled.
		this.resJade.Text = HasCashToSell () == true ? "[#000000]" + cityData.Cash : "[#ff0000]" + cityData.Cash;
		this.resGold.Text = "[#000000]" + Convert.ToString (cityData.GoldAmount);
		this.setConfirmBtnButtonState (false);
	}
	
	private bool HasCashToSell ()
	{
		return this.marketSellData.CityResource.Cash >= this.marketSellData.Fee; 
	}
}
