using UnityEngine;

/// <summary>
/// One army entry in the army building's recruit list: a radio button in one group, the army's
/// name, count and picture, and whether the city meets the army's building requirements.
/// </summary>
public class SelectArmyItemCtrl : AbstractCommonListItemCtrl
{
	private const int GROUP_ID = 2060;

	public UIRadioBtn signSelect;
	public SpriteText armsName;
	public SpriteText count;
	public SimpleSprite pic;

	private ArmyInfo armyInfo;
	private bool open = true;
	private EZValueChangedDelegate changeSelectFunction;

	public ArmyInfo ArmyInfo
	{
		get { return armyInfo; }
	}

	public bool Open
	{
		get { return open; }
	}

	protected override void Init(object sender, ChangeUIEventArgs args)
	{
		signSelect.Data = this;
		signSelect.SetGroup(GROUP_ID);
		changeSelectFunction = args.SendDelegate as EZValueChangedDelegate;
		signSelect.SetValueChangedDelegate(OnSignSelectChanged);
	}

	// The radio button fires as the others of its group pop it out too; only a selection reaches the panel.
	private void OnSignSelectChanged(IUIObject obj)
	{
		if (signSelect.Value && changeSelectFunction != null)
		{
			changeSelectFunction(obj);
		}
	}

	protected override void UpdateItem(object sender, ChangeUIEventArgs args)
	{
		armyInfo = args.Data as ArmyInfo;
		armsName.Text = armyInfo.Name;
		count.Text = string.Format(I18NManager.Instance.GetProp("army.mgr.select.count"), armyInfo.ArmyCount);
		open = CheckOpen(armyInfo);
		Texture2D texture = Resources.Load("Army/pve_army_" + armyInfo.Pid) as Texture2D;
		pic.renderer.materials[0].mainTexture = texture;
		pic.SetUVs(Rect.MinMaxRect(0f, 0f, 1f, 1f));
	}

	/// <summary>
	/// Open when the city has, for every required prototype, a building at or above its level.
	/// </summary>
	private bool CheckOpen(ArmyInfo info)
	{
		foreach (BuildingPrototype proto in info.RequireBuildings)
		{
			CityBuilding[] cityBuildings = CityManager.Instance.GetCityBuildingByPrototypeId(proto.Id);
			bool met = false;
			if (cityBuildings != null)
			{
				foreach (CityBuilding building in cityBuildings)
				{
					if (building.Level >= proto.Level)
					{
						met = true;
						break;
					}
				}
			}
			if (!met)
			{
				return false;
			}
		}
		return true;
	}

	public bool IsSelect()
	{
		return signSelect.Value;
	}

	public void SetSelect(bool isSelect, bool force)
	{
		// Force sets the value with the change delegate detached, so no selection event fires.
		if (force)
		{
			signSelect.RemoveValueChangedDelegate(OnSignSelectChanged);
			signSelect.Value = isSelect;
			signSelect.SetValueChangedDelegate(OnSignSelectChanged);
		}
		else
		{
			signSelect.Value = isSelect;
		}
	}
}
