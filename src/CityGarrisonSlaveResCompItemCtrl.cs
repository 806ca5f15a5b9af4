/*
 * Renders one resource row: today's amount, the total amount and an icon. When isHandIn is set,
 * both amounts are prefixed with [#ff0000]; otherwise they get [#000000].
 */
using UnityEngine;

public class CityGarrisonSlaveResCompItemCtrl : MonoBehaviour
{
	public SpriteText taxToday;
	
	public SpriteText taxMax;
	
	public SimpleSprite resIcon;
	
	private CityGarrisonResItemData resItemData;
	
	private bool isHandIn;
	
	public void LoadContent(object sender, ChangeUIEventArgs args)
	{
		resItemData = args.Data as CityGarrisonResItemData;
		isHandIn = args.Boolean;
		
		taxToday.Text = isHandIn?"[#ff0000]"+ resItemData.TodayRes :"[#000000]"+ resItemData.TodayRes;
		
		taxMax.Text = isHandIn?"[#ff0000]"+ resItemData.TotalRes : "[#000000]"+resItemData.TotalRes;
		
		// The icon is set up, its UVs are initialised and then it is unclipped, the same order
		// IconAndContentCompCtrl uses for its icon.
		resIcon.Setup(64,64,Util.GetUVByIndex(resItemData.DisplayId),new Vector2(64,64));
		
		resIcon.InitUVs();
		
		resIcon.Unclip();
	}
}
