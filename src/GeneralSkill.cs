/*
 * Describes one skill of a general: ids, level, name, level texts, combat numbers, learning state
 * and the conditions for unlocking it. LoadFromUJObject reads the fixed fields, and reads learn
 * cost and probability only when the skill cannot be learned. It splits the "descr" text into
 * current and next level texts through GetRealDesc, then builds the condition list from which
 * IsEnableSkill is derived. IsSkillCanLearn follows the state code, while IsEnableSkill follows
 * the conditions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelveLix.Data;

public class GeneralSkill
{
    //将领技能学习条件
    public const int CGSPELL_STATE_ENABLE = 0;
    public const int CGSPELL_STATE_DISABLE = 1;
    public const int STAGE_ENABLE = 1;
    /// <summary>
    /// Condition state values checked by CheckSkillEnable; GenStageItemData uses the same numbers.
    /// </summary>
    public const int STAGE_DISABLE = 2;

    private int id;
    private int displayId;
    //技能等级
    private int level;
    private string name;
    //当前技能的描述
    private string currentLevelDesc;

    //下一技能的描述
    private string nextLevelDesc;

    //下一技能培养至所需的技能点
    private int nextLevelNeedPoint;
    //激活类型
    public int type;

    //1主动 2被动 3反应
    public int skillType;
    public long generalId;
    public float cooldown;
    public float duration;
    public float mindam;
    public float maxdam;
    public float attran;
    public float attbon;
    public float defbon;
    public float spebon;
    public float reshea;
    public int animat;
    private int state;
    private int learnCost;
    private float probability;
    private List<ConditonData<int, string>> conditon;
    private bool isEnableSkill;
    private int buyCost;
    private int levelFull;

    public GeneralSkill()
    {

    }

    /// <summary>
    /// Leaves the combat fields, the state and the condition list unset, so Conditon is null and
    /// IsEnableSkill false until LoadFromUJObject runs.
    /// </summary>
    public GeneralSkill(int id, int displayId, int level, string name, string currentLevelDesc, string nextlevelDesc)
    {
        this.id = id;
        this.displayId = displayId;
        this.level = level;
        this.name = name;
        this.currentLevelDesc = currentLevelDesc;
        this.nextLevelDesc = nextlevelDesc;
    }

    /// <summary>
    /// Shared separator array for GetRealDesc; only its first element is used.
    /// </summary>
    public static readonly char[] splitChars = new char[] { '$' };

    /// <summary>
    /// "current$next" splits into the two level texts; with no '$' only the current text is set and
    /// nextLevelDesc keeps its old value. Empty parts are kept, so a text like "abc$" gives an
    /// empty next level text.
    /// </summary>
    public void GetRealDesc(string desc)
    {
        if (desc == null || desc.Length == 0)
        {
            return;
        }

        if (desc.IndexOf(splitChars[0]) != -1)
        {
            // The IndexOf check guarantees at least two parts, and text after a second '$' is
            // dropped, so "a$b$c" gives "a" and "b".
            string[] strArray = desc.Split(splitChars, StringSplitOptions.None);
            this.currentLevelDesc = strArray[0];
            this.nextLevelDesc = strArray[1];
        }
        else
        {
            currentLevelDesc = desc;
        }
    }


    public void LoadFromUJObject(UJObject param)
    {
        id = param.GetInt("id");
        displayId = param.GetInt("disid");
        level = param.GetInt("level");
        name = param.GetUtfString("name");
        // skillType takes the server key "type", while type takes "subclass".
        skillType = param.GetInt("type");
        type = param.GetInt("subclass");
        cooldown = param.GetFloat("cooldown");
        duration = param.GetFloat("duration");
        mindam = param.GetFloat("mindam");
        maxdam = param.GetFloat("maxdam");
        attran = param.GetFloat("attran");
        attbon = param.GetFloat("attbon");
        defbon = param.GetFloat("defbon");
        spebon = param.GetFloat("spebon");
        reshea = param.GetFloat("reshea");
        animat = param.GetInt("animat");
        generalId = param.GetLong("genid");
        state = param.GetInt("state");
        buyCost = param.GetInt("buycost");
        levelFull = param.GetInt("lfull");

        // Only CGSPELL_STATE_DISABLE reads learncost and probability; for other states they keep
        // earlier values, which are 0 on a new instance.
        switch (state)
        {
            case GeneralSkill.CGSPELL_STATE_ENABLE:
                break;
            case GeneralSkill.CGSPELL_STATE_DISABLE:
                learnCost = param.GetInt("learncost");
                probability = param.GetFloat("probability");
                break;
        }

        string descStr = param.GetUtfString("descr");
        GetRealDesc(descStr);
        nextLevelNeedPoint = param.GetInt("point");

        UJArray array = param.GetUJArray("reqcon");
        conditon = new List<ConditonData<int, string>>();
        // A missing "reqcon" array leaves an empty list, which makes IsEnableSkill true.
        if (array != null)
        {
            for (int i = 0; i < array.Size(); i++)
            {
                UJObject condObject = array.GetUJObject(i);
                ConditonData<int, string> tmp = new ConditonData<int, string>(condObject.GetInt("state"), condObject.GetUtfString("desc"));
                conditon.Add(tmp);
            }
        }

        isEnableSkill = CheckSkillEnable();

    }

    private bool CheckSkillEnable()
    {
        // Any condition whose state is STAGE_DISABLE disables the skill, and an empty list enables
        // it.
        for (int i = 0; i < conditon.Count; i++)
        {
            if (conditon[i].Type1 == STAGE_DISABLE)
            {
                return false;
            }
        }
        return true;
    }

    public string CurrentLevelDesc
    {
        get
        {
            return this.currentLevelDesc;
        }
    }

    public int Id
    {
        get
        {
            return this.id;
        }
    }

    public int Level
    {
        get
        {
            return this.level;
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }
    }

    public string NextLevelDesc
    {
        get
        {
            return this.nextLevelDesc;
        }
    }

    public int NextLevelNeedPoint
    {
        get
        {
            return this.nextLevelNeedPoint;
        }
    }

    public int DisplayId
    {
        get
        {
            return this.displayId;
        }
    }

    public long GeneralId
    {
        get
        {
            return this.generalId;
        }
        set
        {
            generalId = value;
        }
    }

    public bool IsMaxLevel()
    {
        // True when "lfull" is 0, so a zero value from the server marks the skill as fully
        // levelled.
        return levelFull == 0;
    }

    public int State
    {
        get
        {
            return state;
        }
    }

    /// <summary>
    /// 模板技能是否可用（不是指不用升级）
    /// </summary>
    public bool IsSkillCanLearn()
    {
        // Looks only at the state code, so a skill with state 1 is not learnable even when every
        // condition passes.
        return state == CGSPELL_STATE_ENABLE;
    }

    public int LearnCost
    {
        get
        {
            return learnCost;
        }
    }

    public float Probability
    {
        get
        {
            return probability;
        }
    }

    /// <summary>
    /// 附加技能是否可学习条件
    /// </summary>
    public List<ConditonData<int, string>> Conditon
    {
        get
        {
            return conditon;
        }
    }

    public bool IsEnableSkill
    {
        get
        {
            return isEnableSkill;
        }
    }

    public int BuyCost
    {
        get
        {
            return buyCost;
        }
    }
}
