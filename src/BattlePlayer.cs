/*
 * Models one participant of a battle. LoadFromUJObject fills identity, side and generals, while
 * LoadArmyListFromUJArray, which BattleInfo calls separately, builds the army list and points each
 * army's owner back here. Self, Camp, IsOffense and IsJoin derive flags from the loaded id,
 * expType and state, and the lookups return the first match or null.
 */
using System;
using System.Collections.Generic;
using SelveLix.Data;

// 战斗玩家
[Serializable]
public class BattlePlayer
{
    #region public constant

    public static int JOIN = 1; //战斗状态 入场
    public static int LEFT = 2; //战斗状态 出场

    public static int OFFENSE = 1; //进攻方标记
    public static int DEFENSE = 2; //防守方标记

    #endregion


    #region public field

    //阵营
    public int Camp
    {
        // Camp is 1 for the local player and 2 for every other player, independent of expType,
        // which records offense or defense instead.
        get { return Self ? 1 : 2; }
    }

    public List<GeneralInfo> generalList = new List<GeneralInfo>();

    #endregion

    #region public field

    public List<BattleArmy> armyList;

    public long id; //玩家ID
    public long bcid; //玩家城市ID

    public string name; //玩家名称
    public int avatar; //玩家头像id
    public int state; //玩家战斗状态

    public int expType; //玩家为进攻方(1)或防守方(2)
    public int wallLevel; //城墙等级
    #endregion

    #region public method

    public void LoadFromUJObject(UJObject param)
    {
        // The list is reused and cleared when present, so reloading replaces the generals rather
        // than appending to them.
        if (generalList == null)
        {
            generalList = new List<GeneralInfo>();
        }
        else
        {
            generalList.Clear();
        }
        UJArray general = param.GetUJArray("gen");
        if (general != null)
        {
            GeneralInfo gi = null;
            for (int k = 0; k < general.Size(); k++)
            {
                gi = new GeneralInfo();
                gi.LoadFromUJObject(general.GetUJObject(k));
                generalList.Add(gi);
            }
        }

        this.id = param.GetLong("uid");
        this.bcid = param.GetLong("bcid");

        this.name = param.GetUtfString("name");
        this.avatar = param.GetInt("avatar");
        this.wallLevel = param.GetInt("walllv");
        this.state = param.GetInt("ubatstate");
        this.expType = param.GetInt("battype");
    }

    /// <summary>
    /// 获得战斗玩家对应的将军类型的将军
    /// </summary>
    /// <returns></returns>
    public GeneralInfo GetGeneralByType(int type)
    {
        if (generalList != null && generalList.Count > 0)
        {
            foreach (GeneralInfo gi in generalList)
            {
                // Returns the first general whose function equals type; an empty list or no match
                // gives null.
                if (gi.function == type)
                {
                    return gi;
                }
            }
        }
        return null;
    }

    // 解析玩家军队
    public void LoadArmyListFromUJArray(UJArray array)
    {
        // A fresh list is made even when the array is null, so armyList is empty but usable after
        // this call; before this call armyList is null and GetArmyByPrototypeId would fail.
        this.armyList = new List<BattleArmy>();
        if (array != null)
        {
            int length = array.Size();
            for (int k = 0; k < length; k++)
            {
                var ujArmy = array.GetUJObject(k);
                var army = new BattleArmy();
                army.LoadFromUJObject(ujArmy);
                army.owner = this;
                this.armyList.Add(army);
            }
        }
    }

    #endregion

    #region public property

    // 是否是自己
    public bool Self
    {
        get { return this.id == UserManager.Instance.playerInfo.CityId; }
    }

    public bool IsOffense()
    {
        return (this.expType == OFFENSE);
    }

    public bool IsJoin
    {
        // Compares against the literal 1, which is the same value as JOIN.
        get { return (this.state == 1); }
    }

    #endregion public property

    #region public method

    // 通过模板ID获取玩家的战斗军队
    public BattleArmy GetArmyByPrototypeId(int id)
    {
        foreach (var army in this.armyList)
        {
            if (army.prototypeId == id)
                return army;
        }
        return null;
    }

    #endregion
}
