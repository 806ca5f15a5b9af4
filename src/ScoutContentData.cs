/*
 * Holds a scout report for a city. LoadFromUJObject reads the city name, builds a resource list
 * from "resdata", and passes the "armydata" object to a new ScoutDefData, which parses the
 * general, the garrison and the defenses.
 */
using System.Collections.Generic;
using SelveLix.Data;


	public class ScoutContentData
	{
		private List<ScoutResourceItemData> resDatas;
		private ScoutDefData scoutDefData;
		private string cityName;

		public void LoadFromUJObject(UJObject param)
		{
			cityName = param.GetUtfString("cname");
			UJArray resArray = param.GetUJArray("resdata");//资源
			// The list is created before the null check, so ResDatas is empty, not null, when
			// "resdata" is missing.
			resDatas = new List<ScoutResourceItemData>(); 
			if (resArray != null)
			{
				for (int i = 0; i < resArray.Size(); i++)
				{
					ScoutResourceItemData resData = new ScoutResourceItemData();
					resData.LoadFromUJObject(resArray.GetUJObject(i));
					resDatas.Add(resData);
				}
			}

			scoutDefData = new ScoutDefData();
			scoutDefData.LoadFromUJObject(param.GetUJObject("armydata"));
		}

		public List<ScoutResourceItemData> ResDatas
		{
			get
			{
				return resDatas;
			}
		}

		public ScoutDefData ScoutDefData
		{
			get
			{
				return scoutDefData;
			}
		}

		public string CityName
		{
			get
			{
				return cityName;
			}
		}
	}
