/*
 * Holds one entry of a donation list, read from a server object by LoadFromUJObject and editable
 * through setters.
 */
using SelveLix.Data;

/// <summary>
/// 捐赠列表
/// </summary>
public class LeaguePresentItemData
{
	private int id;
	private string name;
	private int icon;
	private int capacity;

	public LeaguePresentItemData()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		id = param.GetInt("id");
    	name = param.GetUtfString("name");
    	icon = param.GetInt("icon");
    	// capacity comes from the "cap" key, and icon is kept as an int id.
    	capacity = param.GetInt("cap");
	}

	public int Capacity {
		get {
			return capacity;
		}
		set {
			capacity = value;
		}
	}

	public int Icon {
		get {
			return icon;
		}
		set {
			icon = value;
		}
	}

	public int Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	public string Name {
		get {
			return name;
		}
		set {
			name = value;
		}
	}
}
