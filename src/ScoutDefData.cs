/*
 * Holds the defending side of a scout report: an optional general, a garrison army list and a
 * defense list. Both lists are parsed the same way into ScoutArmyItemData. HasGarrison reports
 * whether any of the three holds something.
 */
using System.Collections.Generic;
using SelveLix.Data;

	public class ScoutDefData
	{
		private GeneralAttributeData genInfo;
		private List<ScoutArmyItemData> armyDatas;
		private List<ScoutArmyItemData> defDatas;

		public void LoadFromUJObject(UJObject param)
		{
			UJObject genObject = param.GetUJObject("gen");//武将信息
			// GenInfo stays null on a new instance when "gen" is absent, while both lists are
			// always created.
			if (genObject != null)
			{
				genInfo = new GeneralAttributeData();
				genInfo.LoadFromUJObject(genObject);
			}

			UJArray armyArr = param.GetUJArray("army");//驻防军队
			armyDatas = new List<ScoutArmyItemData>();
			if (armyArr != null)
			{
				for (int i = 0; i < armyArr.Size(); i++)
				{
					ScoutArmyItemData data = new ScoutArmyItemData();
					data.LoadFromUJObject(armyArr.GetUJObject(i));
					armyDatas.Add(data);
				}
			}

			armyArr = param.GetUJArray("def");//防御工事
			defDatas = new List<ScoutArmyItemData>();
			if (armyArr != null)
			{
				for (int i = 0; i < armyArr.Size(); i++)
				{
					ScoutArmyItemData data = new ScoutArmyItemData();
					data.LoadFromUJObject(armyArr.GetUJObject(i));
					defDatas.Add(data);
				}
			}
		}

		public List<ScoutArmyItemData> ArmyDatas
		{
			get
			{
				return armyDatas;
			}
		}

		public GeneralAttributeData GenInfo
		{
			get
			{
				return genInfo;
			}
		}

		public List<ScoutArmyItemData> DefDatas
		{
			get
			{
				return defDatas;
			}
		}

		/// <summary>
		/// Returns false only when there is no general and both lists are empty. A general alone,
		/// or any single army or defense entry, makes it true.
		/// </summary>
		public bool HasGarrison()
		{
			if (genInfo==null&&armyDatas.Count == 0 && defDatas.Count == 0)
			{
				return false;
			}
			return true;
		}
	}
