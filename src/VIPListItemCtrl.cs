/*
 * Fills one VIP privilege row. UpdateItem takes a ShopVipItemData from Data, the VIP state from Id
 * and a privilege index from Attachment["index"]. It shows that privilege's icon, title and
 * description. For example, if Privleges[2] is (7, (A, B)), it loads shop/vip/trait/7 with title A
 * and description B.
 */
using UnityEngine;
using System.Collections.Generic;
public class VIPListItemCtrl : AbstractCommonListItemCtrl
{
	
	public UIButton  pressedBtn;
	
	public SimpleSprite  vipIcon;
	
	public SpriteText vipTitle;
	
	public SpriteText vipDesc;
	
	private ShopVipItemData shopVipItemData;
	
	protected override void  Init (object sender, ChangeUIEventArgs args)
	{
		
	}
	
	//State	 0:未开通  1:已开通
	private int vipState;
	
	private int index;
	protected override void  UpdateItem (object sender, ChangeUIEventArgs args)
	{
		
		
		shopVipItemData=args.Data as ShopVipItemData;
		
		vipState = args.Id;
		
		// Attachment must hold an int under index, and the value must be below the count of
		// Privleges.
		index = (int)args.Attachment["index"];
		
		List<KeyValuePair<int,KeyValuePair<string,string>>> privleges      = shopVipItemData.Privleges;
		
		KeyValuePair<int,KeyValuePair<string,string>> temKvp = privleges[index];
		
		KeyValuePair<string,string> pair2 = temKvp.Value;
		Texture2D texture2D               = Resources.Load("shop/vip/trait/"+temKvp.Key) as Texture2D;
		
		vipTitle.Text = pair2.Key;
		vipDesc.Text  = "[#541b00]" + pair2.Value;
		
		vipIcon.renderer.materials[0].mainTexture = texture2D;
        vipIcon.SetUVs(Rect.MinMaxRect(0,0,1,1));
	}

	public int VipState 
	{
		get{ return vipState; }
	}
	
	public ShopVipItemData ShopVipItemData
	{
		get{ return shopVipItemData; }
	}
}
