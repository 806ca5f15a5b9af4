/*
 * Holds a general's reaction skill as loaded from the server: its type, stat bonuses, cooldown and
 * effect end times and, for type 5, the armies it heals. LoadFromUJObject fills these and logs the
 * remaining times against UserManager.curTime. Avaliable compares that same clock with
 * effectEndTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelveLix.Data;

/// <summary>
/// 武将应激技能
/// </summary>
public class GeneralReact
{
    public int id; //主键Id
    public long generalId;
    public int type; //-1:没有学习，1：随机范围大小，2：攻击力，3：防御力，4：移动速度，20：个人战斗力，21：战斗胜利
    public float attackPer; //技能给予己方攻击力影响百分比
    public float defencePer; //技能给予己方防御力影响百分比
    public float moveSpeedPer; //技能给予己方移动速度影响百分比
    public float minDamage; //连击对兵力造成的最小百分比伤害
    public double cdEndTime; //技能冷却结束时间
    public double effectEndTime; //技能效果结束时间
    public List<RecoverArmy> recoverArmyList; //技能恢复的目标士兵兵种
    public float recoverPer; //技能恢复目标的百分比

    public GeneralReact()
    {
    }

    public void LoadFromUJObject(UJObject param)
    {
        id = param.GetInt("id");
        generalId = param.GetLong("cgid");
        type = param.GetInt("subclass");
        attackPer = param.GetFloat("attbon");
        defencePer = param.GetFloat("defbon");
        moveSpeedPer = param.GetFloat("spebon");
        cdEndTime = Convert.ToDouble(param.GetLong("cdentime"));
        effectEndTime = Convert.ToDouble(param.GetLong("effendtime"));
        // Only type 5 loads recovery data, and the "data" array must then be present; reshea is
        // divided by 100, so 25 becomes 0.25.
        if (type == 5)
        {
            recoverPer = param.GetFloat("reshea")/100;
            recoverArmyList = new List<RecoverArmy>();
            UJArray array = param.GetUJArray("data");
            int count = array.Size();
            for (int i = 0; i < count; i++)
            {
                UJObject recoverItem = array.GetUJObject(i);
                RecoverArmy recoverArmy = new RecoverArmy();
                recoverArmy.LoadFromUJObject(recoverItem);
                recoverArmyList.Add(recoverArmy);
            }
        }
        // Logs on every load: the type, the cooldown and effect end times minus
        // UserManager.curTime, and recoverPer.
        Debug.Log("skill " + type + "/" + (cdEndTime - UserManager.curTime)+"/"+(effectEndTime - UserManager.curTime) + "/" + recoverPer);
    }

    public bool Avaliable
    {
        // True for an unlearned skill (type -1), or while curTime has not passed effectEndTime; a
        // time exactly equal to effectEndTime still counts.
        get { return type == -1 || UserManager.curTime <= effectEndTime; }
    }
}

public class RecoverArmy
{
    public long aid;
    public int count;
    public float recoverPer;
    public int recover;

    public RecoverArmy()
    {
    }

    public void LoadFromUJObject(UJObject param)
    {
        aid = param.GetLong("aid");
        count = param.GetInt("count");
        recover = param.GetInt("recover");
    }
}
