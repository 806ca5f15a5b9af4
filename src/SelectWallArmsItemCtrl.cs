/*
 * Drives one selectable row in the army choice list: it shows an ArmyInfo's name, count and icon
 * and decides from the city's buildings whether the army is unlocked. It tracks a selection state
 * drawn as one of four mask textures. SetSelect picks the texture from the unlocked flag and,
 * unless forced, reports the change through the delegate the list owner passed in.
 */
using UnityEngine;

public class SelectWallArmsItemCtrl : AbstractCommonListItemCtrl
{
	public  SpriteText count ;
	public  SpriteText armsName;
	public  SimpleSprite pic;
	public  SimpleSprite selectPic;
	public  UIButton maskBtn;
	private  ArmyInfo armyData;
	private  EZValueChangedDelegate OnSelectChangedFunction ;
	/// <summary>
	/// Holds one of the four BTN_INDEX values. IsSelect reads it, and only ChangeSelectPicTexture
	/// sets it.
	/// </summary>
	private  int selectState ;
	
	private bool open = true;
	
	public const int BTN_INDEX_SELECT_UNOPEN = 0; //未解锁且被选中
	public const int BTN_INDEX_UNSELECT_UNOPEN = 1; // 未解锁且不被选中
	public const int BTN_INDEX_SELECT_OPEN = 2; //已解锁且被选中
	public const int BTN_INDEX_UNSELECT_OPEN = 3; // 已解锁且不被选中

	public ArmyInfo ArmyData
	{
		get
		{
			return armyData;
		}
	}
	
	public bool Open
	{
		get
		{
			return open;
		}
	}
	
	protected override void Init (object sender, ChangeUIEventArgs args)
	{
	}
	protected override void UpdateItem (object sender, ChangeUIEventArgs args)
	{
		armyData = args.Data as ArmyInfo;
		OnSelectChangedFunction = args.SendDelegate as EZValueChangedDelegate;
		armsName.Text = Color.black + armyData.Name;
		count.Text = Color.black+ (string.Format(I18NManager.Instance.GetProp("army.mgr.select.count"),armyData.ArmyCount));
		open = CheckOpen(armyData);
		UnityEngine.Texture2D icon_Texture = UnityEngine.Resources.Load("wall/icon/" + armyData.Pid) as UnityEngine.Texture2D;    
		pic.renderer.materials[0].mainTexture = icon_Texture;
		pic.SetUVs(UnityEngine.Rect.MinMaxRect(0,0,1,1));
		// The row starts unselected with force true, so filling it does not fire the owner's
		// selection handler.
		SetSelect(false,true);
		maskBtn.Data = this;
		maskBtn.SetValueChangedDelegate(OnSelectChangedFunction);
	}
	
	private bool CheckOpen(ArmyInfo info)
	{
		bool check = true ;
		// With no requirement list the army counts as unlocked. Each required prototype needs at
		// least one city building of that prototype at or above its level: a level 3 requirement
		// with buildings at levels 1 and 4 passes, while having no such building at all locks the
		// army.
		if(info.RequireBuildings != null)
		{
			foreach(BuildingPrototype proto in info.RequireBuildings)
			{
				CityBuilding[] cityBuildings = CityManager.Instance.GetCityBuildingByPrototypeId(proto.Id);
				if(cityBuildings != null)
				{
					bool lvCheck = false ;
					foreach(CityBuilding building in cityBuildings)
					{
						if(building.Level >= proto.Level)
						{
							lvCheck = true ;
							break;
						}
					}
					// ANDs with earlier results, so a requirement that is not met keeps the
					// army locked.
					check = check && lvCheck;
				}
				else
				{
					check = false ;
				}
			}
		}
		return check;
	}
	
	public void SetSelect(bool isSelect , bool force)
	{
		if(open)
		{
			ChangeSelectPicTexture(isSelect? 2 : 3);
		}
		else
		{
			ChangeSelectPicTexture(isSelect? 0 : 1);
		}
		if(!force)
		{
			OnSelectChangedFunction((IUIObject)maskBtn);
		}
	}
	
	public bool IsSelect()
	{
		if(GetSelectState()==BTN_INDEX_SELECT_UNOPEN || GetSelectState()==BTN_INDEX_SELECT_OPEN){
			return true;	
		}
		return false;
	}
	
	public int GetSelectState()
	{
		return selectState;
	}
	
	public void ChangeSelectPicTexture(int state)
	{
		// The state number doubles as the texture name under wall/mask.
		UnityEngine.Texture2D icon_Texture = UnityEngine.Resources.Load("wall/mask/" + state) as UnityEngine.Texture2D;    
		selectPic.renderer.materials[0].mainTexture = icon_Texture;
		selectPic.SetUVs(UnityEngine.Rect.MinMaxRect(0,0,1,1));
		selectState = state;
	}
}
