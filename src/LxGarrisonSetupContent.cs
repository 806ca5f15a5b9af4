/*
 * Holds the garrison setup data for a city: the generals available to defend it, the armies that
 * can be placed and the chosen defensive plan. GarrisonSetupContentData.LoadFromUJObject builds
 * the general list from "cgdata" and notes whether any general is already garrisoned. It then
 * builds one GarrisonSetupArmyData per entry of "ardata". Each army record holds its counts and
 * ids, its defence plan when garrisoned, and whether its prototype is ranged.
 */
using System.Collections.Generic;
using SelveLix.Data;
using UnityEngine;

public class GarrisonSetupArmyData
{
    private string armyName;
    private int armyPrototypeId;
    private int aid;
    private long caid;
    private int count;
    private int garCount;
    private long gaid;
    private int armyDefPlan;
    public GarrisonSetupArmyData()
    {
    }
    public void LoadFromUJObject(UJObject param)
    {
        this.armyName = param.GetUtfString("name");
        this.armyPrototypeId = param.GetInt("pid");
        this.aid = param.GetInt("aid");
        this.caid = param.GetLong("caid");        
        this.count = param.GetInt("count");
        this.garCount = param.GetInt("garcount");
        this.gaid = param.GetLong("gaid");
        // The defence plan is read only for armies with garrisoned troops; otherwise it stays 0 on
        // a new instance.
        if (this.garCount > 0)
        {
            this.armyDefPlan = param.GetInt("caaistate");
        }
    }
    
    public long Caid
    {
        get
        {
            return this.caid;
        }
    }
    public int Aid
    {
        get
        {
            return this.aid;
        }
    }
    public string ArmyName
    {
        get
        {
            return this.armyName;
        }
    }
    public int ArmyPrototypeId
    {
        get
        {
            return this.armyPrototypeId;
        }
    }
    
    public int Count
    {
        get
        {
            return this.count;
        }
    }
    public long Gaid
    {
        get
        {
            return this.gaid;
        }
    }
    public int GarCount
    {
        get
        {
            return this.garCount;
        }
    }

    public int ArmyDefPlan
    {
        get
        {
            return this.armyDefPlan;
        }
    }
    public bool IsRangeArmy()
    {
        // Prototype ids 3, 5 and 8 count as ranged; every other id does not.
        switch (armyPrototypeId)
        {
            case 3:
            case 5:
            case 8:
                return true;
            default:
                return false;
        }
    }
}
public class GarrisonSetupContentData
{
    private const int DEF_PLAN_NORMAL = 1;
    private const int DEF_PLAN_DEF = 2;
    private const int DEF_PLAN_CUSTOM = 3;

    private List<GeneralAttributeData> gens;
    private List<GarrisonSetupArmyData> armys;

    private int defensivePlanType;
    private bool hasGarrison;//有武将在守城
    public GarrisonSetupContentData()
    {
    }
    
    public void LoadFromUJObject(UJObject param)
    {
        // "cgdata" and "ardata" are both read without null checks, so each must be present; empty
        // arrays give empty lists and HasGarrison false.
        UJArray array = param.GetUJArray("cgdata");
        int count = array.Size();
        this.gens = new List<GeneralAttributeData>();
        this.hasGarrison = false;
        this.defensivePlanType = param.GetInt("aisetting");
        for (int i = 0; i < count; i++)
        {
            UJObject genAttObj = array.GetUJObject(i);
            GeneralAttributeData genAttrData = new GeneralAttributeData();
            genAttrData.LoadFromUJObject(genAttObj);
            int genStateIconType = genAttrData.GetGenShowStateIcon();
            // GetGenShowStateIcon yields icon types 1 and 4 for raw states 1 and 5, so a general
            // in either state makes HasGarrison true.
            if (genStateIconType == 1 || genStateIconType == 4)//isOnGauriosn 在守城状态
            {
                // hasGarrison is cleared at the start of each load and set to true here.
                this.hasGarrison = true;
            }
            this.gens.Add(genAttrData);
        }
        array = param.GetUJArray("ardata");
        count = array.Size();
        // Each load builds a new list, so earlier references to Armys or Gens keep the old
        // contents.
        this.armys = new List<GarrisonSetupArmyData>();
        for (int i = 0; i < count; i++)
        {
            UJObject armyObj = array.GetUJObject(i);
            GarrisonSetupArmyData armyData = new GarrisonSetupArmyData();
            armyData.LoadFromUJObject(armyObj);
            this.armys.Add(armyData);
        }
    }

    public List<GarrisonSetupArmyData> Armys
    {
        get
        {
            return this.armys;
        }
    }

    public List<GeneralAttributeData> Gens
    {
        get
        {
            return this.gens;
        }
    }

    public int DefensivePlanType
    {
        get
        {
            return this.defensivePlanType;
        }
    }

    public bool HasGarrison
    {
        get
        {
            return hasGarrison;
        }
    }
}
