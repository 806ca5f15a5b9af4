/*
 * Wraps one general as shown to the player: its attribute data, skill cooldown times, function
 * code, skills and equipped items. LoadFromUJObject builds a GeneralAttributeData from the nested
 * "data" object first, because typeId and every skill's GeneralId are copied from it. Skills are
 * reordered so learnable ones come first, and equipment becomes an array that is empty when
 * absent. The lookup methods scan that array, and RemoveDisableSkill can later prune the skill
 * array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelveLix.Data;

/// <summary>
/// 武将信息对象
/// </summary>
public class GeneralInfo
{
    //武将类型
    public const int GENERAL_TYPE_MAIN_GENERAL = 0; //主将
    public const int GENERAL_TYPE_SKILL_GENERAL = 1; //技能将
    public const int GENERAL_TYPE_BIG_GENERAL = 2; //大将
    private int id;
    private string name;
    private int level;
    public int expNow;
    private int expMax;
    private int avata;

    public int typeId;
     
    //技能cd结束时间
    public double cdBeginTime;
    public double cdEndTime;
    public int function;
    //技能
    private GeneralSkill[] genSkills;
    //装备
    private BagItem[] genEquips;

    //武将属性数据对象
    private GeneralAttributeData attData;

    public GeneralInfo()
    {
    }

    public void LoadFromUJObject(UJObject param)
    {
        function = param.GetInt("function");

        UJObject genAttObj = param.GetUJObject("data");
        // A missing "data" object is only logged; loading continues and passes null into
        // GeneralAttributeData.LoadFromUJObject.
        if (genAttObj == null)
        {
            Debug.Log("genAttObj : " + genAttObj);
        }
        attData = new GeneralAttributeData();
        attData.LoadFromUJObject(genAttObj);
        typeId = attData.typeId;
        // Times arrive as longs and are stored as doubles.
        cdEndTime = Convert.ToDouble(param.GetLong("cdentime"));
        cdBeginTime = Convert.ToDouble(param.GetLong("cdbetime"));

        UJArray array = param.GetUJArray("spell");
        List<GeneralSkill> skillList = new List<GeneralSkill>();
        List<GeneralSkill> dissatisfySkillList = new List<GeneralSkill>();
        if (array != null)
        {
            for (int i = 0; i < array.Size(); i++)
            {
                GeneralSkill skill = new GeneralSkill();
                skill.LoadFromUJObject(array.GetUJObject(i));
                // Replaces any "genid" the skill object carried with this general's id.
                skill.GeneralId = attData.Id;
                if (skill.IsSkillCanLearn())
                {
                    skillList.Add(skill);
                }
                else
                {
                    dissatisfySkillList.Add(skill);
                }
            }
        }
        // Example: skills A (learnable), B (not) and C (learnable) end up as A, C, B, keeping the
        // order within each group.
        skillList.AddRange(dissatisfySkillList);
        genSkills = skillList.ToArray();
        skillList.Clear();
        dissatisfySkillList.Clear();
        UJArray equipArray = param.GetUJArray("equip");
        // A missing "equip" array gives a zero-length array, so the lookups return null instead of
        // failing.
        genEquips = new BagItem[equipArray == null ? 0 : equipArray.Size()];
        for (int i = 0; i < genEquips.Length; i++)
        {
            genEquips[i] = new BagItem();
            genEquips[i].LoadFromUJObject(equipArray.GetUJObject(i));
        }
    }

    /// <summary>
    /// 获取武将身上某件装备对象
    /// </summary>
    public BagItem GetEquipmentById(long id)
    {
        // Returns the first item whose id matches, or null; genEquips must already have been set
        // by a load or by the setter.
        foreach (BagItem bagItem in genEquips)
        {
            if (bagItem.id == id)
            {
                return bagItem;
            }
        }
        return null;
    }

    /// <summary>
    /// 根据装备类型获取武将身上装备
    /// </summary>
    public BagItem GetEquipmentByType(int type)
    {
        foreach (BagItem bagItem in genEquips)
        {
            if (bagItem.inventoryType == type)
            {
                return bagItem;
            }
        }
        return null;
    }

    public double CdBeginTime
    {
        get
        {
            return this.cdBeginTime;
        }
    }

    public double CdEndTime
    {
        get
        {
            return this.cdEndTime;
        }
    }

    public GeneralSkill[] GenSkills
    {
        get
        {
            return this.genSkills;
        }
    }

    public BagItem[] GenEquips
    {
        get
        {
            return genEquips;
        }
        set
        {
            this.genEquips = value;
        }
    }

    public bool HaveSkills()
    {
        // Expects genSkills to have been set by LoadFromUJObject, after which it is never null.
        return genSkills.Length > 0;
    }

    public GeneralAttributeData AttData
    {
        get
        {
            return this.attData;
        }
        set
        {
            attData = value;
        }
    }

    public void LoadGeneralAttributeData(GeneralAttributeData otherAttData)
    {
        this.attData = otherAttData;
    }

    /// <summary>
    /// 移除不满足条件的技能
    /// </summary>
    public void RemoveDisableSkill()
    {
        List<GeneralSkill> skillList = new List<GeneralSkill>();
        foreach (var skill in genSkills)
        {
            // Keeps learnable skills and, whatever their state, any skill whose skillType is above
            // 100.
            if (skill.IsSkillCanLearn() || skill.skillType > 100)
            {
                skillList.Add(skill);
            }
        }
        genSkills = skillList.ToArray();
        skillList.Clear();
    }
}
