/*
 * Holds one general's full attribute set as sent by the server: identity, level and experience,
 * hit points, combat and city stats, recruit costs, potential-star fields and a packed ability
 * string. LoadFromUJObject fills every field from fixed keys and, when an "ability" string is
 * present, parses it into a type-to-value dictionary. GetAbilityValue reads that dictionary and
 * returns -2 or -1 when there is no value. GetStarColor and GetAbilityWeight build on it to turn
 * one ability into a display color and a fill weight. GetGenShowStateIcon maps the raw state code
 * to an icon index, which GarrisonSetupContentData uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelveLix.Data;

/// <summary>
/// 武将扩展属性对象
/// </summary>
public class GeneralAttributeData
{
    //武将装备属性类型
    public const int ITEM_STATTYPE_ATTACK = 1;//武力
    public const int ITEM_STATTYPE_DEFENCE = 2;//智力
    public const int ITEM_STATTYPE_HITPOINT = 3;//统率
    public const int ITEM_STATTYPE_ARMYUPLIMIT = 4;//兵力
    public const int ITEM_STATTYPE_CHARM = 9;
    public const int ITEM_STATTYPE_EXECUT = 10;
    public const int ITEM_STATTYPE_PRODUCTION = 11;//生产
    public const int ITEM_STATTYPE_DRILL = 12;//操练
    /// <summary>
    /// Divisor in GetAbilityWeight, so a reduced star count of 10 gives a weight of 1.
    /// </summary>
    public const int ITEM_MAX_STARS = 10;

    #region actionTypeId
    /// <summary>
    /// Public, and GeneralInfo reads it directly after loading.
    /// </summary>
    public int typeId = 0;
    private string type;
    private int state;
    //潜星字段
    private int pstar_remaning;//剩余潜星点数
    private long pstar_nexttime;//红点可点击开始时间
    private string pstar_msg;//提示文字
    private int pstar_able;//可见性（0：不可见，1：可见）

    #endregion
    public GeneralAttributeData()
    {

    }

    private int id;

    public int Id
    {
        get
        {
            return this.id;
        }
    }
    private string name;

    public string Name
    {
        get
        {
            return this.name;
        }
    }
    private int level;
    private int hpNow;

    public int Level
    {
        get
        {
            return this.level;
        }
    }

    private int expNow;
    private int expMax;

    private int avata;

    public int Avata
    {
        get
        {
            return avata;
        }
    }

    private int hpMax;
    private int drill;
    private int defence;
    private int production;
    private int attack;
    private int execution;
    private int uplimit;
    private int charm;
    private float moveSpeed;
    private int recruitCostGold;
    private int recruitCostCash;
    private long expirationTime;
    private long cgrid;

    public int Attack
    {
        get
        {
            return this.attack;
        }
    }

    public int Charm
    {
        get
        {
            return this.charm;
        }
    }

    public int Defence
    {
        get
        {
            return this.defence;
        }
    }

    public int Drill
    {
        get
        {
            return this.drill;
        }
    }

    public int Execution
    {
        get
        {
            return this.execution;
        }
    }

    public int ExpMax
    {
        get
        {
            return this.expMax;
        }
    }

    public int HpMax
    {
        get
        {
            return this.hpMax;
        }
    }

    public float MoveSpeed
    {
        get
        {
            return this.moveSpeed;
        }
    }

    public int Production
    {
        get
        {
            return this.production;
        }
    }

    public int State
    {
        get
        {
            return state;
        }
    }

    public string Type
    {
        get
        {
            return type;
        }
    }

    public int TypeId
    {
        get
        {
            return this.typeId;
        }
    }

    public int Uplimit
    {
        get
        {
            return this.uplimit;
        }
    }

    /// <summary>
    /// Maps the raw state to an icon index: 0 to 0, 1 to 1, 2 and 3 to 3, 4 to 2, 5 to 4, and any
    /// other value to 0.
    /// </summary>
    public int GetGenShowStateIcon()
    {
        switch (state)
        {
            case 1:
                return 1;
            case 0:
                return 0;
            case 2:
            case 3:
                return 3;
            case 5:
                return 4;
            case 4:
                return 2;
            default:
                return 0;
        }
    }

    public long Cgrid
    {
        get
        {
            return this.cgrid;
        }
    }

    public long ExpirationTime
    {
        get
        {
            return this.expirationTime;
        }
    }

    public int RecruitCostCash
    {
        get
        {
            return this.recruitCostCash;
        }
    }

    public int RecruitCostGold
    {
        get
        {
            return this.recruitCostGold;
        }
    }

    public int PstarRemaning
    {
        get
        {
            return this.pstar_remaning;
        }
    }

    public int PstarAble
    {
        get
        {
            return this.pstar_able;
        }
    }

    public long PstarNextTime
    {
        get
        {
            return this.pstar_nexttime;
        }
    }

    public string PstarMsg
    {
        get
        {
            return this.pstar_msg;
        }
    }

    public int ExpNow
    {
        get
        {
            return this.expNow;
        }
        set
        {
            expNow = value;
        }
    }

    public int HpNow
    {
        get
        {
            return this.hpNow;
        }
        set
        {
            hpNow = value;
        }
    }

    public int DefPlan
    {
        get
        {
            return this.defPlan;
        }
    }

    /// <summary>
    /// Filled from "bgid" and "baid" on each load; being public, callers may also read or overwrite
    /// them directly.
    /// </summary>
    public long bgid = 0;
    public long baid = 0;

    public void LoadFromUJObject(UJObject param)
    {
        id = param.GetInt("id");
        name = param.GetUtfString("name");
        level = param.GetInt("level");
        expNow = param.GetInt("curexp");
        expMax = param.GetInt("explim");
        avata = param.GetInt("avata");
        hpNow = param.GetInt("currhp");
        state = param.GetInt("cursta");

        pstar_remaning = param.GetInt("pstar_remaning");
        pstar_nexttime = param.GetLong("pstar_nexttime");
        pstar_msg = param.GetUtfString("pstar_message");
        pstar_able = param.GetInt("pstarable");
        moveSpeed = param.GetFloat("movspe");
        type = param.GetUtfString("type");
        typeId = param.GetInt("typeid");
        hpMax = param.GetInt("hplim");
        drill = param.GetInt("drill");
        defence = param.GetInt("defence");
        production = param.GetInt("production");
        attack = param.GetInt("attack");
        execution = param.GetInt("execut");
        uplimit = param.GetInt("uplimit");
        charm = param.GetInt("charm");
        recruitCostGold = param.GetInt("cosgold");
        recruitCostCash = param.GetInt("coscash");
        expirationTime = param.GetLong("expirtime");
        cgrid = param.GetLong("cgrid");
        bgid = param.GetLong("bgid");
        baid = param.GetLong("baid");

        #region 武将属性扩展
        abilityStr = param.GetUtfString("ability");
        // Without an "ability" string the dictionary is not built, so GetAbilityValue returns -2
        // on a fresh instance.
        if (abilityStr != null)
            ParseAbilityStr(abilityStr);

        // Read from "cgaistate" and exposed only through DefPlan.
        defPlan = param.GetInt("cgaistate");

        #endregion
    }

    #region 武将属性扩展代码
    //武将能力参数
    private string abilityStr;
    private Dictionary<int, int> ability;
    private int defPlan;

    /// <summary>
    /// Expects "type-value" entries joined by ';', so "1-5;3-12" yields {1: 5, 3: 12}. Some strings
    /// make the parse throw: an empty string, a trailing ';', an entry without '-', or a
    /// non-numeric part makes int.Parse or the index fail. A repeated type makes Dictionary.Add
    /// throw.
    /// </summary>
    private void ParseAbilityStr(string abiStr)
    {
        if (abiStr == null)
            return;
        ability = new Dictionary<int, int>();
        string[] abiArray = abiStr.Split(';');
        for (int i = 0; i < abiArray.Length; i++)
        {
            string[] iArray = abiArray[i].Split('-');
            ability.Add(int.Parse(iArray[0]), int.Parse(iArray[1]));
        }
    }

    /// <summary>
    /// 根据武将能力type获取星星显示颜色
    /// </summary>
    public Color GetStarColor(int type)
    {
        Color color = Color.clear;
        int value = GetAbilityValue(type);
        // Bands by value: 1 to 10 gives (1, 185/255, 0), 11 to 20 gives red, and 21 to 30 gives
        // (95/255, 0, 144/255). Anything else gives white, including 0 and the -2 and -1 results.
        // The first band's upper bound reuses the value 11 of ITEM_STATTYPE_PRODUCTION.
        if (value >= 1 && value < ITEM_STATTYPE_PRODUCTION)
        {
            color = new Color(1f, 185f / 255, 0f, 1f);
        }
        else if (value >= ITEM_STATTYPE_PRODUCTION && value < 21)
        {
            color = new Color(1f, 0f, 0f, 1f);
        }
        else if (value >= 21 && value < 31)
        {
            color = new Color(95f / 255, 0f, 144f / 255, 1f);
        }
        else
        {
            color = new Color(1f, 1f, 1f, 1f);
        }

        return color;
    }

    /// <summary>
    /// 获取某一潜星类型颜色权重
    /// </summary>
    public float GetAbilityWeight(int type)
    {
        int value = GetAbilityValue(type);
        // Values from the upper bands are brought back to a 1..10 star count: 15 becomes 5 and 23
        // becomes 3, giving weights 0.5 and 0.3.
        if (value >= 11 && value < 21)
        {
            value = value - 10;
        }
        else if (value >= 21 && value < 31)
        {
            value = value - 20;
        }
        switch (value)
        {
            // The two no-value results weigh 0 instead of a negative fraction.
            case -2:
            case -1:
                return 0;
            default:
                return (float)value / ITEM_MAX_STARS;
        }

    }

    /// <summary>
    /// 获取能力值 -2(当前能力为空)-1(不存在该能力类型)
    /// </summary>
    public int GetAbilityValue(int type)
    {
        if (ability == null)
        {
            return -2;
        }
        int aValue;
        // On a hit the stored value is returned; on a miss -1 replaces whatever TryGetValue wrote.
        bool exist = ability.TryGetValue(type, out aValue);
        if (exist)
        {

        }
        else
        {
            aValue = -1;
        }
        return aValue;
    }

    #endregion


}
