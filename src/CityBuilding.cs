/*
 * Client model of one city building, filled by LoadFromUJObject and then refreshed piece by piece.
 * UpdateUpgradeState copies the upgrade fields from another instance, while UpdateCropState and
 * UpdateCropUnopenData pass crop data down to two owned objects. Every load creates a
 * CBCropStateData and a CBCropUnopenData, whether or not the message carries them.
 * GetResBuildingState merges the upgrade state and the crop state into one display code.
 * GetResOriginalPid and IsResOriginalPid fold groups of type 2 prototype ids onto a base id.
 */
using UnityEngine;
using SelveLix.Data;
using System;

public class CityBuilding {

    public const int CST_IDLE = 0;
    public const int CST_PRODUCE = 1;
    public const int CST_CROP = 2;
    
    public const int UST_UNOPEN = -1;
    public const int UST_INACTIVE = -2;
    public const int UST_IDEL = 1;
    public const int UST_UPGRADE = 2;
    // Names other callers use for the same upgrade states, and two more server states.
    public const int BUILDING_STATE_NORMAL = UST_IDEL;
    public const int BUILDING_STATE_UPGRADING = UST_UPGRADE;
    public const int UPGRADING = UST_UPGRADE;
    public const int BUILDING_STATE_CREATING = 3;
    public const int BUILDING_STATE_FINISH_ONLY = 4;
    // The display codes GetResBuildingState returns.
    public const int IDLE_BUILDING = 1;
    public const int NEED_AUTOREFRESH_BUILDING = 2;
    public const int FINISH_HARVEST = 3;
    public const int IDLED_BUILDING = 4;
    
    private long   id;
	private int    prototypeId;
	private int    techId;
	private string name;
	private int    level;
	private int    buildingType;
    private int    ustate;
    private long    finishTime;
    private CBCropStateData    cropStateData;
    private string desc;
    private CBCropUnopenData cropUnopenData;
    private bool privilege;


    public CityBuilding() {

    }
    public void LoadFromUJObject(UJObject param) {
	
        id = param.GetLong("cbid");
		prototypeId = param.GetInt("bid");
		techId = param.GetInt("tid");
		name = param.GetUtfString("name");
		level = param.GetInt("level");
		buildingType = param.GetInt("func");
		ustate = param.GetInt("ustate");
		finishTime = param.GetLong("uftime");
		desc = param.GetUtfString("desc");
        privilege = param.GetBool("privilege");
        // Created even when 'cpdata' is missing, so CropStateData is never null after a load; its
        // CropState is then 0, which equals CST_IDLE.
        cropStateData = new CBCropStateData();
        UJObject cropState = param.GetUJObject("cpdata");
        if (cropState != null) {
            cropStateData.LoadFromUJObject(cropState); 
        }
  
        cropUnopenData = new CBCropUnopenData();
        UJObject unopenData = param.GetUJObject("openobj");
        if (unopenData != null) {
            cropUnopenData.LoadFromUJObject(unopenData); 
        }
        

    }
    public void UpdateUpgradeState(CityBuilding other) {

        this.id = other.id; 
        this.prototypeId = other.prototypeId;
        this.techId = other.techId;
        this.name = other.name;
        this.level = other.level;
        this.buildingType = other.buildingType;
        this.ustate = other.ustate;
        this.finishTime= other.finishTime;
        this.desc = other.Desc;
        // This runs after prototypeId was overwritten above, so the VIP check uses the incoming
        // prototype; for any other building, privilege keeps its old value.
        if(IsVipBuilding()){
            this.privilege = other.privilege;
        }
       
    }

    /// <summary>
    /// Needs LoadFromUJObject to have run on both buildings, because that is where cropUnopenData
    /// is created.
    /// </summary>
    public void UpdateCropUnopenData(CityBuilding other) {
        this.cropUnopenData.UpdateCropUnopenData(other.cropUnopenData);
    }

	public void UpdateCropState(CBCropStateData other){
         this.cropStateData.UpdateCropState(other); 
    }

    
    public long Id { get { return id; } }
    public string Name { get { return name; } }
    public int  Level { get { return level; } set { level = value;} }
    public int PrototypeId { get { return prototypeId; } }
    public int State { get { return ustate; } set { ustate = value; } }
    public long FinishTime { get { return finishTime; } set {finishTime =value;}}
    public int TechId { get { return techId; } }
    public int     BuildingType {get { return buildingType; }}

    /// <summary>
    /// An unopened or inactive building returns 4, IDLED_BUILDING, whatever its crop does;
    /// otherwise the crop state decides. Example: ustate 2 with crop state 1 gives 2,
    /// NEED_AUTOREFRESH_BUILDING, and any unknown crop state gives 1. The literals equal the
    /// display constants declared above.
    /// </summary>
    public int GetResBuildingState() {
        switch (ustate) {
            case UST_INACTIVE:
            case UST_UNOPEN:
                return 4; 
            default:
                break;
        }
        switch (cropStateData.CropState) {
            case CST_PRODUCE:
                return 2;
            case CST_CROP:
                return 3;
            default:
                return 1; 
        }
    }

    /// <summary>
    /// Only type 2 buildings are mapped; any other type returns its own prototypeId. A type 2
    /// building outside the twelve listed ids throws, so for type 2 this maps without throwing
    /// exactly when IsResOriginalPid is true. Example: prototype 20 gives 6, and prototype 15 gives
    /// 2.
    /// </summary>
    public int GetResOriginalPid() {
		int type = buildingType;
		if (type != 2) {
			return prototypeId;
		}
		
        switch (prototypeId) {
            case 3:
            case 17:
            case 18:
            case 19:
                return 3;
            case 2: 
            case 14: 
            case 15: 
            case 16: 
                return 2;
            case 6:
            case 20: 
            case 21: 
            case 22:
                return 6;
            default:
                throw new ArgumentOutOfRangeException("no such type in BUILDING_TYPE_ECONOMIC prototypeId : " +prototypeId);
        }
    }

    /// <summary>
    /// True for exactly the twelve ids that GetResOriginalPid maps, and false for every building
    /// whose type is not 2.
    /// </summary>
    public bool IsResOriginalPid() {
		int type = buildingType;
		if (type != 2) {
			return false;
		}
		

        switch (prototypeId) {
            case 3:
            case 17:
            case 18:
            case 19:
            case 2: 
            case 14: 
            case 15: 
            case 16: 
            case 6:
            case 20: 
            case 21: 
            case 22:
                return true;
            default:
                return false;
        }
    }

    public string Desc {get{ return desc;}}
    public CBCropStateData CropStateData { get { return cropStateData; } set { cropStateData = value; } }
    public CBCropUnopenData CropUnopenData {get { return cropUnopenData;}}
    public bool Privilege { get { return privilege;} set { privilege = value; } }


    /// <summary>
    /// Each of the three VIP ids, 16, 19 and 22, also belongs to one of the type 2 groups above.
    /// </summary>
    public bool IsVipBuilding() {
        switch (prototypeId) {
            case 19:
            case 22:
            case 16:
                return true;
            default:
                return false;
        }
    }
}
