/*
 * Describes one city on the map: name, level, owner, position, area, district and personal
 * message, all filled by LoadFromUJObject. IsPlayerSelf compares this city's id with the current
 * player's city id held by UserManager. It therefore depends on that player info being loaded
 * first.
 */
using UnityEngine;
using SelveLix.Data;

public class CityInfo {

	// attribute
    private long id;
    private string name;
    private int level;
    private int state;
    private string positionName;
    private string lord;

    /// <summary>
    /// Public, unlike the other fields, so it can be written directly while the Avatar property
    /// only reads it; the load takes it from the key 'avata'.
    /// </summary>
    public int avatar;
    private long  mapIndex ;
    private long  district;
    private int   areaId;
    private string areaName;
	private string personalMessage;
	
	// method
    public CityInfo() { }

    public void LoadFromUJObject(UJObject param){
        this.id = param.GetLong("id");
        this.name = param.GetUtfString("name");
        this.avatar = param.GetInt("avata");
        this.level = param.GetInt("level");
        this.positionName = param.GetUtfString("title");
        this.areaId = param.GetInt("area");
		this.district = param.GetLong("distr");
		this.mapIndex = param.GetLong("posit"); 
        this.lord = param.GetUtfString("lord");
        this.state = param.GetInt("cstate");
        this.areaName = param.GetUtfString("areaname");
		this.personalMessage = param.GetUtfString("permsg");	
    }

	// field
    public string Name { get { return name; } set { name = value; }}
    /// <summary>
    /// Along with Name above, MapIndex is the only value with a setter; every other value changes
    /// only through a new load.
    /// </summary>
    public long MapIndex { get { return mapIndex; } set { mapIndex = value; } }
    public int AreaId { get { return areaId; } }
    public string AreaName { get { return areaName; } }
	public int Avatar{ get {return avatar; }}
	public long District { get {return district; }}
    public long Id {	get { return id;	}}
    public int Level {	get { return level;	} }
    public string Lord { get { return lord; } }
	public string PersonalMessage{get { return personalMessage;}}
    public string PositionName { get { return positionName; } }
    public int State { get { return state; } }

    public bool IsPlayerSelf() {
        return id == UserManager.Instance.playerInfo.CityId;
    }
}
