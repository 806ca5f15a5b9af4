/*
 * Fills one section of the city garrison panel with the leading general's name and up to four army
 * entries from CityGarrisonArmysData. LoadContent is the only entry point. It sets the heading and
 * the general row, then walks the fixed slots in armys, filling each slot that has data and
 * clearing the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityGarrisonSlaveArmyCompCtrl : MonoBehaviour 
{
	private const int MAX_ARMYS_LENGTH = 4;
	
	public SpriteText picLineText;
	
	public AttributeCompCtrl leadGeneral;
	
	public UIButton line;
	
	public IconAndContentCompCtrl[] armys;
	
	private CityGarrisonArmysData armysData;
	
	public void LoadContent(object sender, ChangeUIEventArgs args)
	{
		armysData = args.Data as CityGarrisonArmysData;
		
		picLineText.Text = I18NManager.Instance.GetProp("city.gar.info.pic");
		
		leadGeneral.LoadContent(I18NManager.Instance.GetProp("city.gar.info.gen.left"),"[#000000]"+armysData.GeneralName);
		
		//目前的逻辑是将领和所属城市兵种只显示4个，超过就不显示
		List<CityGarrisonArmyItemData> armyItemData = armysData.ArmyItemData;
		
		int listCount = armyItemData.Count;
		
		//小于3个就不显示横线了
		if(listCount < 3)
		{
			HideLine(true);
		}
		
		// With MAX_ARMYS_LENGTH at 4 and six entries, slots 0–3 are filled and entries 4 and 5 are
		// never shown. With two entries, slots 0 and 1 are filled and slots 2 and 3 are cleared.
		// Either way, armys needs at least four elements.
		for(int i = 0;i<MAX_ARMYS_LENGTH;i++)
		{
			if(i < listCount)
			{
				ChangeUIEventArgs tempArgs = new ChangeUIEventArgs();
				tempArgs.Name = "[#000000]"+armyItemData[i].ArmyCount;
				tempArgs.Attachment = new System.Collections.Generic.Dictionary<string, object>();
				// The wh and pos keys are the ones IconAndContentCompCtrl.UpdateContent reads to
				// size the icon and place its UV.
				tempArgs.Attachment["wh"] = new Vector2(64,64);
				tempArgs.Attachment["pos"] = Util.GetUVByIndex(armyItemData[i].DisplayId);
				armys[i].FlushContent(this,tempArgs);
			}else
			{
				armys[i].ClearContent();
			}
		}
	}
	
	private bool IsHideLine()
	{
		return Vector3.Distance(line.gameObject.transform.localScale,Vector3.zero) < 0.0001f;
	}
	
	private void HideLine(bool hide)
	{
		// The line is hidden by scaling it to zero, not by deactivating it, and IsHideLine tests
		// for that same zero scale.
		line.gameObject.transform.localScale = hide ? Vector3.zero : Vector3.one; 
	}

	
}
