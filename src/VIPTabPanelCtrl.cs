/*
 * Drives the VIP tab of the shop panel. Command 2900 carries a PageList whose PageNo is kept as
 * vipState, and whose first item supplies the expiry, cost and privilege list. A vipOpen flag in
 * ScopeHolder, defaulting to 1, chooses between two wordings. The confirm button carries the
 * PageList into a confirm box. Its callback either switches to shop tab 0 or asks the shop manager
 * to buy VIP. Command 2901 reloads resources and shows a tip, and closing the tip reloads the VIP
 * list. Update counts down expireTime while vipState is COMMON_NUMBER_1 and requests a fresh list
 * once the time runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using static Const;

/// <summary>
/// 月卡VIP的tab控制
/// </summary>
[RequireComponent(typeof(TablePanelClipOverlay))]
public class VIPTabPanelCtrl : AbstractTabPanelCtrl
{
	#region UIControl
	public SpriteText mainPanelTitle;
	private ShopManagerPanelCtrl shopManagerPanelCtrl;
	
	public CustomUIScrollList vipBoxScroll;
	public SpriteText vipStateInfo;
	public IconAndContentCompCtrl vipJadeCost;
	
	public Transform nonVIPTran;
	public AttributeCompCtrl userStateText;
	public SpriteText curJadeLeft;
	public IconAndContentCompCtrl curJade;
	public SpriteText vipTimeText;
	public UIButton confirmBtn;
	
	public GameObject VIPItemPrefab;
	#endregion
	
	
	private int vipState;
	private long expireTime;
	
	protected override void Awake()
	{
		base.Awake();
		// The cast happens in Awake, so this tab must sit under a ShopManagerPanelCtrl for the
		// later send calls to work.
		shopManagerPanelCtrl = ManagerPanelCtrl as ShopManagerPanelCtrl;
	}
	
	/// <summary>
	/// 初始化当前tab页面
	/// </summary>
	public override void Init()
	{
		//初始化父类的通用属性
		base.Init();
		
		mainPanelTitle.Text = I18NManager.Instance.GetProp("shop.panel.1.title");
		userStateText.SetLeftText(I18NManager.Instance.GetProp("vip.box.title.left"));
		curJadeLeft.Text = I18NManager.Instance.GetProp("shop.nowcash.left");
		
		// Shows 0 jade until the first 2900 update sets the real amount.
		ChangeUIEventArgs temp = new ChangeUIEventArgs();
		temp.Name = "[#000000]" + 0;
		temp.Attachment = new Dictionary<string, object>();
		temp.Attachment["wh"] = new Vector2(64, 64);
		temp.Attachment["pos"] = Util.GetUVByIndex(12);
		curJade.FlushContent(this, temp);
		
		//设置按钮代理
		confirmBtn.SetValueChangedDelegate(OnConfirmBtnPressed);
	}

	protected override void LoadContent(object sender, ChangeUIEventArgs args)
	{
	}
	
	protected override void UpdateContent(object sender, ChangeUIEventArgs args)
	{
		int CMD = args.Id;
		
		//显示内容
		switch(CMD)
		{
			case 2900 :
				PageList<ShopVipItemData> temp = args.Data as PageList<ShopVipItemData>;
				List<ShopVipItemData> itemList = temp.ItemList;
				
				// PageNo is reused as the VIP state, not as a page number.
				vipState = temp.PageNo;
				
				int vipOpen;
				// A missing vipOpen entry defaults to 1, the same default Update uses, so both
				// read the same mode.
				if(ScopeHolder.attr.ContainsKey("vipOpen"))
				{
					vipOpen = (int)ScopeHolder.attr["vipOpen"];
					Debug.Log("vipOpen : " + vipOpen);
				}
				else
				{
					vipOpen = 1;
					Debug.Log("default : VIP_STATE_VIP");
				}
				
				// Only the first item is used, and an empty list throws here.
				ShopVipItemData data = itemList[0];
				
				CityResourceData cityResourceData = UserManager.Instance.CityResourceData;
				
				switch(vipOpen)
				{
						//非vip
					case 0:
						if(vipState == COMMON_NUMBER_1)
						{
							Debug.Log(" 11111 :");
							HideTransform(nonVIPTran,true);
							vipStateInfo.Text = string.Empty;
							userStateText.SetRightText(I18NManager.Instance.GetProp("vip.box.title.right"));
							
							expireTime = data.Expire;
							// MakeUpTime adjusts expireTime in place before use, and Update counts
							// down from this adjusted value.
							Util.MakeUpTime(ref expireTime,5);
							vipTimeText.Text = string.Empty;			
							//按钮不可用
							confirmBtn.controlIsEnabled = false;
						}
						else
						{
							Debug.Log(" 222222 :");
							HideTransform(nonVIPTran,false);
							vipTimeText.Text = string.Empty;
							userStateText.SetRightText(I18NManager.Instance.GetProp("vip.box.title.right.no"));
							vipStateInfo.Text = I18NManager.Instance.GetProp("vip.content.stateinfo.left.test");
							
							ChangeUIEventArgs temp223 = new ChangeUIEventArgs();
							bool isEnable = cityResourceData.CashAmount >= data.CostCash;
							temp223.Name = I18NManager.Instance.GetProp("vip.content.stateinfo.right.test");
							temp223.Attachment = new Dictionary<string, object>();
							temp223.Attachment["wh"] = new Vector2(64,64);
							temp223.Attachment["pos"] = Util.GetUVByIndex(12);
							vipJadeCost.FlushContent(this,temp223);
							
							confirmBtn.controlIsEnabled = true;
						}
					break;
					
					case 1:
						Debug.Log(" 333333 :");
						if(vipState == COMMON_NUMBER_1)
						{
							HideTransform(nonVIPTran,true);
							vipStateInfo.Text = string.Empty;
							userStateText.SetRightText(I18NManager.Instance.GetProp("vip.box.title.right"));
							
							expireTime = data.Expire;
							Util.MakeUpTime(ref expireTime,5);
							vipTimeText.Text = 
								I18NManager.Instance.GetProp("vip.box.surplus")
									+ DateTimeUtil.GetTimeStr(expireTime - UserManager.GetCurTime(),DateTimeUtil.TIME_FORMAT_STYLE.DAY_HOUR_MIN_CHINA);				
							
							//按钮不可用
							confirmBtn.controlIsEnabled = false;

						}
						else
						{
							Debug.Log(" 44444 :");
							HideTransform(nonVIPTran,false);
							vipTimeText.Text = string.Empty;
							userStateText.SetRightText(I18NManager.Instance.GetProp("vip.box.title.right.no"));
							vipStateInfo.Text = I18NManager.Instance.GetProp("vip.content.stateinfo.left");
							
							ChangeUIEventArgs temp2 = new ChangeUIEventArgs();
							bool isEnable = cityResourceData.CashAmount >= data.CostCash;
							// Durtime is divided by 86400 to get whole days, e.g. 2592000 gives
							// 30.
							temp2.Name = string.Format(I18NManager.Instance.GetProp("vip.content.stateinfo.right"),data.CostCash,data.Durtime / 86400);
							temp2.Attachment = new Dictionary<string, object>();
							temp2.Attachment["wh"] = new Vector2(64,64);
							temp2.Attachment["pos"] = Util.GetUVByIndex(12);
							vipJadeCost.FlushContent(this,temp2);
							
							//按钮可用
							confirmBtn.controlIsEnabled = true;
						}
						break;
				}
				
				curJade.SetRightText("[#000000]" + cityResourceData.CashAmount);

				// Old privilege rows are cleared before one row is created per entry in
				// data.Privleges.
				vipBoxScroll.ClearList(true);

				//创建vip特权项
				for(int i = 0;i < data.Privleges.Count;i++)
				{
					GameObject VIPItem = CreateVIPItem(data,i, vipState);
					vipBoxScroll.AddItem(VIPItem);
				}
				// The button carries the whole PageList, which OnConfirmBtnPressed reads back.
				confirmBtn.Data = temp;
				vipBoxScroll.ScrollPosition = 0.0001f;
				break;

			case 2901 :
			{
				//更新 vip 信息
				//重载主页面数据
				UserManager.Instance.SendLoadCityResource(false);
				// After a purchase, the resources and the VIP city buildings are refreshed before
				// the tip appears.
				CityManager.Instance.FireVipCityBuildingUpdate(true);
				
				//主界面消息框提示
				TipBoxCtrl.Instance.Show(args.Name, SuccessBuyVIPCallBack, this, ChangeUIEventArgs.Empty);
			}
				break;
		}
	}
	
	private void SuccessBuyVIPCallBack(object sender, ChangeUIEventArgs args)
	{
		// When the tip is dismissed, the player is reloaded and the VIP list is requested again.
		UserManager.Instance.InitPlayerByAccount(false);
		//刷新数据
		shopManagerPanelCtrl.SendLoadVipListInfo(true);
	}

	/// <summary>
	/// 创建VIP特权项
	/// </summary>
	public GameObject CreateVIPItem(ShopVipItemData data,int index, int vipState)
	{
		GameObject go = Instantiate(VIPItemPrefab) as GameObject;
		// Rows are named by index, e.g. vip-0 for the first privilege.
		go.name = "vip-" + index;
		VIPListItemCtrl VIPItemCtrl = go.GetComponent<VIPListItemCtrl>();
		
		// Each row gets the shared item data, its index and the VIP state, passed through Id.
		ChangeUIEventArgs args = new ChangeUIEventArgs(index);
		args.Data = data;
		args.Id = vipState;
		args.Attachment = new Dictionary<string, object>();
		args.Attachment["index"] = index;
		
		VIPItemCtrl.InitItem(this,args);
		return go;
	}
	
	public void OnConfirmBtnPressed(IUIObject uiObj)
	{
		PageList<ShopVipItemData> data = (uiObj as IEZDragDrop).Data as PageList<ShopVipItemData>;
		
		// Any PageNo other than 0 returns at once, so the dialog opens only for the not-VIP state.
		if(data.PageNo != 0) {
			return;
		}
		
		//开通vip tips
		ShopVipItemData vipInfo = data.ItemList[0];
		CityResourceData cityResourceData =  UserManager.Instance.CityResourceData;
		
		string message = I18NManager.Instance.GetProp("shop.comfirmbox.message");
		
		ConfirmBoxCtrl confirmBox = FindObjectOfType(typeof(ConfirmBoxCtrl)) as ConfirmBoxCtrl;
		ChangeUIEventArgs args = null;
		
		// Too little Cash selects the message with the cost filled in. Otherwise the purchase
		// confirmation text is used.
		if (cityResourceData.Cash < vipInfo.CostCash)
		{
			args = ConfirmBoxCtrl.CreateSelfArgs(null,
						string.Format(I18NManager.Instance.GetProp("vip.comfirmbox.message2"),vipInfo.CostCash),
							I18NManager.Instance.GetProp("vip.comfirmbox.yes"),
								I18NManager.Instance.GetProp("vip.comfirmbox.no"));
		}
		else if(data.PageNo != 0) { //已经是vip
			args = ConfirmBoxCtrl.CreateSelfArgs(null,
							I18NManager.Instance.GetProp("vip.comfirmbox.message3"),
								I18NManager.Instance.GetProp("vip.comfirmbox.yes"),
									I18NManager.Instance.GetProp("vip.comfirmbox.no"));
		}
		else {
			args = ConfirmBoxCtrl.CreateSelfArgs(null,
							I18NManager.Instance.GetProp("vip.comfirmbox.message1"),
								I18NManager.Instance.GetProp("vip.comfirmbox.yes"),
									I18NManager.Instance.GetProp("vip.comfirmbox.no"));
		}
		
		ChangeUIEventArgs temp = new ChangeUIEventArgs();
		temp.Data = data;
		// The callback reads this PageList back from attr.Data.
		confirmBox.OpenSelf(this, OnConfirmBoxCallBack, temp, args);
	}
	
	public void OnConfirmBoxCallBack(int callBackCMD, object sender, ChangeUIEventArgs args,
	                                 out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		// Both outputs default to false, keeping the box open unless a case closes it.
		closePanel = destoryCallBack = false;
		switch (callBackCMD)
		{
			    case 3:
				break;
				
			   case 2: //开通vip
				{
					PageList<ShopVipItemData> vipBuyData = attr.Data as PageList<ShopVipItemData>;
					ShopVipItemData vipInfo = vipBuyData.ItemList[0];
					CityResourceData cityResourceData =  UserManager.Instance.CityResourceData;
					
					//判断是否有开通vip所需的钻石
					if (cityResourceData.Cash < vipInfo.CostCash)
					{
						//没钻石跳转到，充值界面
						shopManagerPanelCtrl.TabChangeValue(0,false);
					}
					else{
						//开通vip (注  开通VIP在这个界面等待)
						shopManagerPanelCtrl.SendLoadSubmitVip(vipInfo.Vid);
					}
					
					closePanel = destoryCallBack = true;
				}
				break;
				
			    case 1:
				// Case 1 closes the box without buying.
				closePanel = destoryCallBack = true;
				break;
		}
	}
	
	/// <summary>
	/// 剩余时间
	/// </summary>
	private void Update()
	{
		switch(vipState)
		{
			case COMMON_NUMBER_1: //有vip
				long remainTime;
				bool isTimeEnough = false;
				int vipOpen;
				
				// vipOpen is looked up every frame while VIP is active.
				if(ScopeHolder.attr.ContainsKey("vipOpen"))
				{
					vipOpen = (int)ScopeHolder.attr["vipOpen"];
				}
				else
				{
					vipOpen = 1;
				}
				
				// remainTime may be negative, so the display below clamps it to 0.
				isTimeEnough = Util.QuickJudgeTimeState(expireTime,out remainTime);

				switch(vipOpen)
				{
					case 1:
						vipTimeText.Text = I18NManager.Instance.GetProp("vip.box.surplus") + DateTimeUtil.GetTimeStr(remainTime < 0 ? 0 : remainTime,DateTimeUtil.TIME_FORMAT_STYLE.DAY_HOUR_MIN_CHINA);
						break;
					case 0:
						break;
				}
				
				if(!isTimeEnough)
				{
					// Resetting vipState stops the countdown, so the reload is requested once, and
					// only while the shop panel is showing.
					vipState = COMMON_NUMBER_0;
					vipTimeText.Text = string.Empty;
					
					if(ShopManagerPanelCtrl.Instance().IsShowing)
					{
						//重新发送请求
						ShopManagerPanelCtrl.Instance().SendLoadVipListInfo(false);
					}
				}
				
			break;
		}
	}

}
