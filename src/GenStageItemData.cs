/*
 * Holds one search-and-hold stage for generals: its name, icon, gold and cash cost, search
 * duration and current state, plus the conditions for using it. LoadFromUJObject reads the fixed
 * fields and reads extra search data only when the state is STATE_SEARCHING. It then builds the
 * condition list and derives IsEnableStage from it. That flag is computed once per load, so later
 * edits to the Conditon list or to StageState do not refresh it.
 */
using System.Collections.Generic;
using UnityEngine;
using SelveLix.Data;

/// <summary>
/// 武将搜寻关押
/// </summary>
public class GenStageItemData
{
    public const int STATE_IDEL = 1;
    public const int STATE_SEARCHING = 2;
    /// <summary>
    /// Only these three stage states are named, and LoadFromUJObject acts on STATE_SEARCHING alone.
    /// </summary>
    public const int STATE_SEARCHING_COMPLETE = 3;

    //武将搜寻关押条件
    public const int STAGE_ENABLE = 1;
    /// <summary>
    /// Compared against each condition's Type1; a single STAGE_DISABLE condition disables the whole
    /// stage.
    /// </summary>
    public const int STAGE_DISABLE = 2;

    private int id;
    private string stageName;
    private int displayId;
    private int stageState;
    private long searchingTime;
    private int needGold;
    private int needCash;
    private long needSearchTime;
    private GeneralAttributeData genAttData;
    private List<ConditonData<int, string>> conditon;
    private bool isEnableStage;
    private long cgsid;
    private long srid;

    public GenStageItemData()
    {
    }

    public void LoadFromUJObject(UJObject param)
    {
        id = param.GetInt("id");
        displayId = param.GetInt("icon");
        stageName = param.GetUtfString("name");
        stageState = param.GetInt("state");
        needGold = param.GetInt("gold");
        needCash = param.GetInt("cash");
        needSearchTime = param.GetLong("time");

        // Only STATE_SEARCHING loads seektime, the held general, cgsid and srid. For any other
        // state genAttData stays null and those numbers keep their earlier values, which are 0 on
        // a new instance.
        switch (stageState)
        {
            case GenStageItemData.STATE_IDEL:
                break;
            case GenStageItemData.STATE_SEARCHING:
                searchingTime = param.GetLong("seektime");
                genAttData = new GeneralAttributeData();
                genAttData.LoadFromUJObject(param.GetUJObject("genobj"));
                cgsid = param.GetLong("cgsid");
                srid = param.GetLong("srid");
                break;
        }

        // The "desc" array is read without a null check, so it must be present; an empty array
        // gives an empty list and an enabled stage.
        UJArray array = param.GetUJArray("desc");
        conditon = new List<ConditonData<int, string>>();
        for (int i = 0; i < array.Size(); i++)
        {
            UJObject condObject = array.GetUJObject(i);
            ConditonData<int, string> tmp = new ConditonData<int, string>(condObject.GetInt("state"), condObject.GetUtfString("desc"));
            conditon.Add(tmp);
        }

        isEnableStage = CheckStageEnable();
    }

    public bool IsEnableStage
    {
        get
        {
            return isEnableStage;
        }
    }

    public int Id
    {
        get
        {
            return this.id;
        }
    }

    /// <summary>
    /// 检查关押是否可用，前提条件用未激活的将会提高关押禁用
    /// </summary>
    private bool CheckStageEnable()
    {
        // Example: conditions with states 1, 2, 1 return false at the second entry, while states
        // 1, 1 or an empty list return true.
        for (int i = 0; i < conditon.Count; i++)
        {
            if (conditon[i].Type1 == STAGE_DISABLE)
            {
                return false;
            }
        }
        return true;
    }
    
    public List<ConditonData<int, string>> Conditon
    {
        get
        {
            return this.conditon;
        }
    }
    
    public GeneralAttributeData GenAttData
    {
        get
        {
            return this.genAttData;
        }
    }
    
    public int DisplayId
    {
        get
        {
            return this.displayId;
        }
    }

    public int NeedGold
    {
        get
        {
            return this.needGold;
        }
    }

    public long NeedSearchTime
    {
        get
        {
            return this.needSearchTime;
        }
    }

    public long SearchingTime
    {
        get
        {
            return this.searchingTime;
        }
        set
        {
            searchingTime = value;
        }
    }

    public string StageName
    {
        get
        {
            return this.stageName;
        }
    }

    public int StageState
    {
        get
        {
            return this.stageState;
        }
        set
        {
            stageState = value;
        }
    }

    public long Cgsid
    {
        get
        {
            return cgsid;
        }
    }

    public long Srid
    {
        get
        {
            return srid;
        }
    }

    public int NeedCash
    {
        get
        {
            return needCash;
        }
    }
}
