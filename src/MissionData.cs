/*
 * Server messages for building upgrades and missions are turned into plain data holders. Each
 * class has a parameterless constructor and a LoadFromUJObject method that copies named keys out
 * of a UJObject into fields, which read-only properties then expose. ImproveCurLevelData describes
 * the current level, and ImproveNextLevelData describes the cost and requirements of the next one.
 * MissionDetailData carries a mission's targets and rewards, while MissionItemData holds the
 * summary fields under the same keys. Callers must call LoadFromUJObject before reading, because
 * the list properties stay null until then.
 */
using System.Collections.Generic;
using System;
using SelveLix.Data;

/// <summary>
/// Snapshot of the current level; the getters only return what the last LoadFromUJObject stored.
/// </summary>
public class ImproveCurLevelData
{
    long ctid;
    int tid;
    int type;
    string name;
    string description;

    /// <summary>
    /// 当前建筑等级
    /// </summary>
    int level;

    /// <summary>
    /// init
    /// </summary>
    public ImproveCurLevelData()
    {
    }

    /// <summary>
    /// Copies six keys into the fields; the description comes from the "des" key, and no value is
    /// checked or converted.
    /// </summary>
    public void LoadFromUJObject(UJObject param)
    {
        ctid = param.GetLong("ctid");
        tid = param.GetInt("tid");
        type = param.GetInt("type");
        name = param.GetUtfString("name");
        description = param.GetUtfString("des");
        level = param.GetInt("level");
    }

    public long Ctid
    {
        get
        {
            return ctid;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
    }

    public int Level
    {
        get
        {
            return level;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public int Tid
    {
        get
        {
            return tid;
        }
    }

    public int Type
    {
        get
        {
            return type;
        }
    }
}

/// <summary>
/// Upgrade cost record: resource costs, upgrade time, bonus and the buildings required first;
/// nothing can change it except another LoadFromUJObject.
/// </summary>
public class ImproveNextLevelData
{
    /// <summary>
    /// 下一等级
    /// </summary>
    int nextLevel;

    /// <summary>
    /// 升级所需描述
    /// </summary>
    string nextLevelDes;

    /// <summary>
    /// 现金
    /// </summary>
    int cash;
    /// <summary>
    /// 工钱
    /// </summary>
    int costGold;
    /// <summary>
    /// 粮食
    /// </summary>
    int costFood;
    /// <summary>
    /// 木材
    /// </summary>
    int costWood;
    /// <summary>
    /// 石料
    /// </summary>
    int costStone;
    /// <summary>
    /// 矿石
    /// </summary>
    int costIron;
    /// <summary>
    /// 升级时间
    /// </summary>
    long needTime;
    /// <summary>
    /// 升级需要的前置建筑
    /// </summary>
    List<BuildingPrototype> requireBuildings;

    /// <summary>
    /// 升级后的加成
    /// </summary>
    float additionRes;

    public ImproveNextLevelData()
    {
    }

    /// <summary>
    /// Each call builds a fresh requireBuildings list, so a reload drops the earlier entries
    /// instead of appending to them.
    /// </summary>
    public void LoadFromUJObject(UJObject param)
    {
        nextLevel = param.GetInt("nlevel");
        nextLevelDes = param.GetUtfString("ndesc");
        cash = param.GetInt("cash");
        costGold = param.GetInt("gold");
        costFood = param.GetInt("food");
        costWood = param.GetInt("wood");
        costStone = param.GetInt("stone");
        costIron = param.GetInt("iron");
        needTime = param.GetLong("time");
        additionRes = param.GetFloat("addition");
        requireBuildings = new List<BuildingPrototype>();
        UJArray array = param.GetUJArray("rbAry");
        // A missing "rbAry" array leaves the list empty rather than null, so RequireBuildings is
        // never null after loading.
        if (array != null)
        {
            for (int i = 0; i < array.Size(); i++)
            {
                UJObject o = array.GetUJObject(i);
                // Only Id, Name and Level of each BuildingPrototype are set, from "rpid", "rpname"
                // and "rpl"; entries keep the array's order.
                BuildingPrototype data = new BuildingPrototype();
                data.Id = o.GetInt("rpid");
                data.Name = o.GetUtfString("rpname");
                data.Level = o.GetInt("rpl");
                requireBuildings.Add(data);
            }
        }
    }

    public int Cash
    {
        get
        {
            return cash;
        }
    }
    /// <summary>
    /// 消耗的工钱
    /// </summary>
    public int CostGold
    {
        get
        {
            return costGold;
        }
    }

    public int CostFood
    {
        get
        {
            return costFood;
        }
    }


    public int CostIron
    {
        get
        {
            return costIron;
        }
    }

    public int CostStone
    {
        get
        {
            return costStone;
        }
    }

    public int CostWood
    {
        get
        {
            return costWood;
        }
    }

    public int NextLevel
    {
        get
        {
            return nextLevel;
        }
    }

    public string NextLevelDes
    {
        get
        {
            return nextLevelDes;
        }
    }

    public List<BuildingPrototype> RequireBuildings
    {
        get
        {
            return requireBuildings;
        }
    }

    public long NeedTime
    {
        get
        {
            return needTime;
        }
    }

    public float AdditionRes
    {
        get
        {
            return additionRes;
        }
    }

    /// <summary>
    /// Strictly positive test: an addition of 0.05 gives true, while 0 or a negative value gives
    /// false.
    /// </summary>
    public bool HasAddition()
    {
        return additionRes > 0;
    }
}

/// <summary>
/// Detail view of one mission, holding ids, state, name, type and description together with its
/// target conditions and reward list.
/// </summary>
public class MissionDetailData
{
    long ctid;
    int tid;
    long cid;
    int state;
    string tname;
    int type;
    string desc;
    List<ConditonData<int , string>> missTarget;
    List<Trophies> specialTrophies;

    public MissionDetailData()
    {
    }

    /// <summary>
    /// Fills the scalar fields first, then rebuilds both lists from the "target" and "reward"
    /// arrays, replacing any lists from an earlier load.
    /// </summary>
    public void LoadFromUJObject(UJObject param)
    {
        ctid = param.GetLong("ctid");
        tid = param.GetInt("tid");
        cid = param.GetLong("cid");
        state = param.GetInt("state");
        tname = param.GetUtfString("tname");
        type = param.GetInt("type");
        desc = param.GetUtfString("desc");

        UJArray array = param.GetUJArray("target");
        int size = array.Size();
                
        missTarget = new List<ConditonData<int , string>>();
        // With zero targets the loop is skipped and MissTarget is an empty list; otherwise each
        // element becomes one ConditonData pairing its "state" number with its "desc" text, in
        // array order.
        if (size != 0)
        {
            for (int j = 0; j < size; j++)
            {
                UJObject o = array.GetUJObject(j);
                ConditonData<int, string> data = new ConditonData<int , string>(o.GetInt("state"), o.GetUtfString("desc"));
                missTarget.Add(data);
            }

        }

        // The reward array is optional: when it is absent SpecialTrophies is an empty list, and
        // each element that is present is parsed by Trophies.LoadFromUJObject.
        array = param.GetUJArray("reward");
        specialTrophies = new List<Trophies>();
        if (array != null)
        {
            int len = array.Size();
            for (int i = 0; i < len; i++)
            {
                Trophies data = new Trophies();
                data.LoadFromUJObject(array.GetUJObject(i));
                specialTrophies.Add(data);
            }
        }
    }

    public long Cid
    {
        get
        {
            return cid;
        }
    }

    public long Ctid
    {
        get
        {
            return ctid;
        }
    }

    public string Desc
    {
        get
        {
            return desc;
        }
    }

    public List<ConditonData<int , string>> MissTarget
    {
        get
        {
            return missTarget;
        }
    }

    public int State
    {
        get
        {
            return state;
        }
    }

    public int Tid
    {
        get
        {
            return tid;
        }
    }

    public string Tname
    {
        get
        {
            return tname;
        }
    }

    public int Type
    {
        get
        {
            return type;
        }
    }

    public List<Trophies> SpecialTrophies
    {
        get
        {
            return specialTrophies;
        }
    }
}

/// <summary>
/// Summary row of a mission, read from the same "ctid", "tid", "tname", "type" and "state" keys as
/// MissionDetailData but without targets or rewards.
/// </summary>
public class MissionItemData
{
    long ctid;
    int tid;
    string tname;
    int type;
    int state;

    public MissionItemData()
    {
    }

    public void LoadFromUJObject(UJObject param)
    {
        ctid = param.GetLong("ctid");
        tid = param.GetInt("tid");
        tname = param.GetUtfString("tname");
        tid = param.GetInt("tid");
        type = param.GetInt("type");
        state = param.GetInt("state");
    }

    public long Ctid
    {
        get
        {
            return ctid;
        }
    }

    public int State
    {
        get
        {
            return state;
        }
    }

    public int Tid
    {
        get
        {
            return tid;
        }
    }

    public string Tname
    {
        get
        {
            return tname;
        }
    }

    public int Type
    {
        get
        {
            return type;
        }
    }
}
