/*
 * Drives the market's buy tab. FlushContent takes a MarketBuyData, fills prices and limits, resets
 * the sliders and shows the manager panel if it is hidden. Each slider maps its 0–1 value to an
 * amount of food or wood. CaclResource then recomputes projected food, wood and gold, colours
 * problem values red, and gates the confirm button. Confirm packages the amounts and prices for
 * MarketBuildingCtrl to send. A city resource change re-flushes the stored data while the manager
 * panel shows.
 */
using UnityEngine;
using System;
using System.Text;

public class MarketBuyPanelCtrl : MonoBehaviour {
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
	
	private MarketBuyData marketBuyData;
	private int foodAmount;
	private int woodAmount;
	private int costPrice;
	private const byte FOOD_GROUP = 0;
	private const byte WOOD_GROUP = 1;

	
	void OnDestroy()
	{
		marketBuyData = null;
	}

	void Start ()
	{
		confirmBtn.SetValueChangedDelegate (OnConfirmBtnDown);
		for (int i = 0; i < this.sliders.Length; i++) {
			// Each slider's Data stores its index, so OnSliderValueChanged can tell food (0) from
			// wood (1).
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

		if (marketBrenchCtrl.IsShowing) {

			CityResourceData cityResourceData= args.Data as CityResourceData;
			// Re-flushing also resets the slider positions and amounts to zero, because
			// FlushContent calls ResetBuyInfo.
			this.FlushContent (this.marketBuyData);
		}

	}

	private Texture2D GetResPic (int type)
	{
		return Resources.Load("citycrop/" + type) as Texture2D;
	}
	
	private void OnConfirmBtnDown(IUIObject uiObj) {
		// Sends the fee as Cash, together with the amounts the sliders last set and the current
		// buy prices.
		MarketToBuyData data = new MarketToBuyData();
		data.Cash = this.marketBuyData.Fee;
		data.Food = this.foodAmount;
		data.Wood = this.woodAmount;
		data.FoodPrice = this.marketBuyData.GetSingleResource(FOOD_GROUP).BuyPrice;
		data.WoodPrice = this.marketBuyData.GetSingleResource(WOOD_GROUP).BuyPrice;
		MarketBuildingCtrl buildingCtrl= FindObjectOfType(typeof(MarketBuildingCtrl)) as MarketBuildingCtrl;
		buildingCtrl.SendBuyMessage(data,UserManager.Instance.playerInfo.CityId);
	}
	
	/// Flush content on the market panel.Usually called by MarketBuildingCtrl
	/// By attach data resource,flush content or window
	public void FlushContent(MarketBuyData data) {
		this.marketBuyData = data;
		this.title.Text = string.Format(I18NManager.Instance.GetProp("market.title"), data.Fee);
		this.confirmBtn.spriteText.Text =  I18NManager.Instance.GetProp("market.buy.confirm");
		int groupCount = this.marketBuyData.MarketResources.Length;
		// Fills one row per market resource group, so prices, maxs and sliders need at least that
		// many entries.
		for (byte groupIndex = 0; groupIndex < groupCount; groupIndex++) {
			this.prices[groupIndex].Text = string.Format (I18NManager.Instance.GetProp ("market.buy.item.price"), this.marketBuyData.GetSingleResource (groupIndex).BuyPrice);
			this.maxs [groupIndex].Text = "[#000000]" + Convert.ToString (this.marketBuyData.DealCapacity);
			this.sliders[groupIndex].SetValueChangedDelegate (OnSliderValueChanged);
		}
		ResetBuyInfo ();
		
		//Open if is no showing
		MarketManagerPanelCtrl marketBrenchCtrl = ResourceLoader.Instance.GetObjectOf<MarketManagerPanelCtrl> () as MarketManagerPanelCtrl;
		if(!marketBrenchCtrl.IsShowing){
			marketBrenchCtrl.ShowPanel();
		}
	}

	private void OnSliderValueChanged(IUIObject uiobj){
		switch((int)((UISlider)uiobj).Data){		
			case WOOD_GROUP:
				// The amount is floor(value × DealCapacity); for example, value 0.5 with capacity
				// 101 gives 50.
				this.woodAmount = Convert.ToInt32(Math.Floor(sliders[1].Value * marketBuyData.DealCapacity));
				nums [1].Text = string.Format (I18NManager.Instance.GetProp("market.buy.item.num"), this.woodAmount);
		
				break;
			case FOOD_GROUP:
			//food
				foodAmount=Convert.ToInt32(Math.Floor(sliders[0].Value*marketBuyData.DealCapacity));
				nums[0].Text=string.Format(I18NManager.Instance.GetProp("market.buy.item.num"),foodAmount);
				break;
		}
		
		CaclResource();
	}
	
	/// <summary>
	/// Caculate the rescource , flush resource show and caculate the price
	/// </summary>
	public void CaclResource(){
		bool hasResource=true;
		StringBuilder strBuffer = new StringBuilder ();
		costPrice = 0;
		// Projected stock is the chosen amount plus current stock. For example, buying 30 with 100
		// held shows 130, in red if that exceeds FoodCapacity.
		strBuffer.Append(foodAmount + marketBuyData.CityResource.FoodAmount);
		if(IsResourceOverFlow(FOOD_GROUP)){
			strBuffer.Insert(0,"[#ff0000]");
			hasResource=false;
		}else{
			strBuffer.Insert(0,"[#000000]");
		}
		
		resFood.Text = strBuffer.ToString();
		// Cost rounds up per resource; for example, price 1.5 × 3 food = 4.5, which becomes 5
		// gold.
		costPrice += Convert.ToInt32(Math.Ceiling(	marketBuyData.GetSingleResource(FOOD_GROUP).BuyPrice * foodAmount ));
		
		strBuffer.Remove (0, strBuffer.Length);
		strBuffer.Append(woodAmount+ marketBuyData.CityResource.WoodAmount);
		if(IsResourceOverFlow(WOOD_GROUP)){
			strBuffer.Insert(0,"[#ff0000]");
			hasResource=false;
		}else{
			strBuffer.Insert(0,"[#000000]");
		}
		
		resWood.Text=strBuffer.ToString();
		costPrice += Convert.ToInt32(Math.Ceiling(	marketBuyData.GetSingleResource(WOOD_GROUP).BuyPrice * woodAmount ));
		
		// Gold left after paying. A negative value turns the gold label red and keeps confirm
		// disabled.
		int gold = marketBuyData.CityResource.GoldAmount - costPrice;
		strBuffer.Remove (0, strBuffer.Length);
		strBuffer.Append(gold);
		if(gold <0){
			strBuffer.Insert(0,"[#ff0000]");
			hasResource=false;
		}else{
			strBuffer.Insert(0,"[#000000]");
		}

		resGold.Text=strBuffer.ToString();
		// With nothing chosen, confirm stays disabled whatever the resources are.
		if (this.foodAmount == 0 && woodAmount == 0)
			setConfirmBtnButtonState (false);
		else {
			setConfirmBtnButtonState (hasResource);
		}
	}
	
	/// <summary>
	/// Check if resource is overflow the city`s capacity
	/// </summary>
	/// <returns>
	///  if the resource is overflow
	/// </returns>
	/// <param name='resId'>
	/// Resource identifier.
	/// </param>
	public bool IsResourceOverFlow(byte resId){
		switch(resId){
				case FOOD_GROUP:
					// A zero amount never counts as overflow, even when current stock already
					// exceeds capacity.
					if(this.foodAmount==0){
						return false;
					}
					return this.foodAmount + marketBuyData.CityResource.FoodAmount > marketBuyData.FoodCapacity;
				case WOOD_GROUP:
						if(this.woodAmount==0){
							return false;
						}
						//the total number is overflow
						return this.woodAmount + marketBuyData.CityResource.WoodAmount >marketBuyData.WoodCapacity;			
				default:
					// Any id other than 0 or 1 throws.
					throw new ArgumentOutOfRangeException("resId isn`t exits with "+resId);
		}	
	}
	
	private void setConfirmBtnButtonState(bool canBuy){
		// Cash below the fee disables confirm regardless of canBuy.
		if(!HasCashToBuy()){
			this.confirmBtn.controlIsEnabled=false;
		}else{
			this.confirmBtn.controlIsEnabled=canBuy;
		}
	}
	
	/// <summary>
	/// Reset buy information
	/// </summary>
	public void ResetBuyInfo(){
		int length = this.sliders.Length;
		string num = "0";
		for (int i = 0; i < length; i++) {
			this.sliders[i].Value=0;
			this.nums[i].Text=string.Format (I18NManager.Instance.GetProp ("market.buy.item.num"), num);
		}
		this.foodAmount=this.woodAmount=this.costPrice=0;
		
		// This needs marketBuyData to be stored already, so it only works after FlushContent has
		// set it.
		CityResourceData resData = this.marketBuyData.CityResource;
		this.resFood.Text = "[#000000]" + Convert.ToString (resData.FoodAmount);
		this.resWood.Text = "[#000000]" + Convert.ToString (resData.WoodAmount);
		// Cash shows in red when it is below the fee, which is the same condition that keeps
		// confirm disabled.
		this.resJade.Text = HasCashToBuy () == true ? "[#000000]" +resData.Cash : "[#ff0000]"+resData.Cash;
		this.resGold.Text = "[#000000]" + Convert.ToString (resData.GoldAmount);
		this.setConfirmBtnButtonState (false);
	}
	


	private bool HasCashToBuy(){
		return this.marketBuyData.CityResource.Cash>=this.marketBuyData.Fee; 
	}
}
