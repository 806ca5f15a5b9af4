/*
 * Shows a city's resource rows either as resources handed in or as resources received, chosen by
 * args.Boolean. LoadContent picks the matching heading and title texts. It then passes each
 * CityGarrisonResItemData, along with the same flag, to one CityGarrisonSlaveResCompItemCtrl slot.
 * Slots beyond the length of the data list keep whatever they showed before.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityGarrisonSlaveResCompCtrl : MonoBehaviour
{
	public SpriteText picLineText;
	
	public AttributeCompCtrl titleCompCtrl;
	
	public CityGarrisonSlaveResCompItemCtrl[] resources;
	
	private List<CityGarrisonResItemData> cityResourcesData;
	
	private bool isHandIn;
	
	public void LoadContent(object sender, ChangeUIEventArgs args)
	{
		isHandIn = args.Boolean;
		cityResourcesData = args.Data as List<CityGarrisonResItemData>;
		
		picLineText.Text = isHandIn?I18NManager.Instance.GetProp("city.gar.pic.res.lose"):I18NManager.Instance.GetProp("city.gar.pic.res.get");
		
		// The two branches differ only in the localisation keys: lose keys when handing in, get
		// keys otherwise.
		if(isHandIn)
		{
			titleCompCtrl.LoadContent(I18NManager.Instance.GetProp("city.gar.res.lose.today"),I18NManager.Instance.GetProp("city.gar.res.lose.max"));
		}
		else
		{
			titleCompCtrl.LoadContent(I18NManager.Instance.GetProp("city.gar.res.get.today"),I18NManager.Instance.GetProp("city.gar.res.get.max"));
		}

		Debug.Log("cityResourcesData.Legnth : "+cityResourcesData.Count);
		Debug.Log(" resources.Length : "+resources.Length);
		// The loop runs over resources.Length, stopping early when the data list holds fewer
		// entries.
		for(int i = 0;i<resources.Length && i<cityResourcesData.Count;i++)
		{
			// A fresh args object is built for each slot so that every item receives its own data
			// entry, while all of them share the isHandIn flag.
			ChangeUIEventArgs tempArgs = new ChangeUIEventArgs();
			tempArgs.Data = cityResourcesData[i];
			tempArgs.Boolean = isHandIn;
			resources[i].LoadContent(sender,tempArgs);
		}
	}
	
}
