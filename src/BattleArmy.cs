/*
 * Represents one army in a battle. LoadFromUJObject fills its public fields and network transform
 * from a UJObject, and BattlePlayer sets owner when it parses its army list. ApplyGR collects
 * GeneralReact effects, and the MoveSpeed property folds them into the base speed. The public
 * moveSpeed field keeps the unmodified base value; only the property reports the boosted speed.
 */
using System;
using System.Collections.Generic;
using SelveLix.Data;
using UnityEngine;
    
// 战斗军队
[Serializable]
public class BattleArmy
{
    public static int TP_ARMY = 7; //部队
    public static int TP_GENERAL = 8; //将领
    
    #region public static constant
    
    /// <summary>
    /// 主将军队ID
    /// </summary>
    public const int PROTOTYPEID_MAIN_GENERAL = 10;  
    /// <summary>
    /// 技能将军军队ID
    /// </summary>
    public const int PROTOTYPEID_SKILL_GENERAL = 13;
    /// <summary>
    /// 副将军军队ID
    /// </summary>
    public const int PROTOTYPEID_BIG_GENERAL = 14;

    public static int TP_CITYWALL = 12;
    #endregion

    #region public field

    public long id; //军队的ID 
    public string name; //军队的名称
    public int camp; //军队阵营（战斗双方进攻、防守） 
    public int prototypeId; //军队军事模板ID
    public int count; //军队带兵数量
    public float attackRange; //攻击范围
    public float policeRange; //警戒半径
    public float moveSpeed; //移动速度
    public int type; //兵种、远程（republic.RepublicConstants）
    public int expType; //进攻方1、防守方2（battle.BattleConstants）

    public int policyId;//使用的模型方程编号
    public float defence; //防御力
    public float minAttack;//最小攻击力
    public float maxAttack;	//最大攻击力
    public float attackBlindRange;	//攻击盲区
    public float attackDuration;	//攻击速率
    public float citywallAttack;		//对城墙攻击力
    public float correction;		//命中率修正
    public int state; //状态
    public int model;

    public NetTransform netTrans;
    public BattlePlayer owner; //指向所属的玩家


    /// <summary>
    /// Effects gathered by ApplyGR; entries that are no longer available are pruned on each ApplyGR
    /// call, and MoveSpeed also skips null or unavailable ones.
    /// </summary>
    public List<GeneralReact> grList = new List<GeneralReact>();

    #endregion

    #region public method

    public void LoadFromUJObject(UJObject param)
    {
        this.id = param.GetLong("aid");
        this.name = param.GetUtfString("name");
        this.prototypeId = param.GetInt("proid");
        this.count = param.GetInt("count");
        this.attackRange = param.GetFloat("attrange");
        this.policeRange = param.GetFloat("polrange");
        this.moveSpeed = param.GetFloat("movspeed");
        this.netTrans = NetTransform.FromUJObject(param.GetUJObject("transform"));
        this.type = param.GetInt("type");
        this.expType = param.GetInt("battype");

        this.defence = param.GetFloat("defen");
        this.minAttack = param.GetFloat("attack");
        this.maxAttack = param.GetFloat("maxAttack");
        this.attackBlindRange = param.GetFloat("attblind");
        this.attackDuration = param.GetFloat("attspeed");
        this.citywallAttack = param.GetFloat("citatt");
        this.correction = param.GetFloat("corr");
        this.policyId = param.GetInt("aiid");
        this.model = param.GetInt("model"); ;

        // Only armies whose prototype matches the main-general id write a debug log line; loading
        // is otherwise the same for every prototype.
        if (this.prototypeId == PROTOTYPEID_MAIN_GENERAL)
        {
            Debug.Log("general army loaded");
        }
    }

    #endregion


    #region public property

    /// <summary>
    /// 从reactlib获得的移动速度
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            // Each available effect adds a share of the base speed, not of the already boosted
            // value, so bonuses stack additively: base 2 with effects of 0.1 and 0.25 gives 2 +
            // 0.2 + 0.5 = 2.7.
            float extraSpeed = 0;
            foreach (var react in grList)
            {
                if (react != null && react.Avaliable)
                {
                    extraSpeed += this.moveSpeed * react.moveSpeedPer;
                }
            }
            return this.moveSpeed + extraSpeed;
        }
    }

    #endregion


    public void ApplyGR(GeneralReact react)
    {
        // The new effect is appended first and then goes through the same pruning, so an effect
        // that is already unavailable is dropped at once.
        grList.Add(react);
        int rn = grList.Count;
        // Walking from the last index down keeps the remaining indices valid after RemoveAt; a
        // forward walk would skip the element that slides into a removed slot.
        while ((--rn) >= 0)
        {
            if (!grList[rn].Avaliable)
            {
                grList.RemoveAt(rn);
            }
        }
    }
}
