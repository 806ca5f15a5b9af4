/*
 * Holds one battle's snapshot. LoadFromUJObject reads the battle id, state and scene, builds a
 * BattlePlayer for each batarr entry together with that player's armies, copies every army into
 * one flat armyList, then parses the PVE AI policies. The lookup members scan these lists linearly
 * and return the first match or null. The lists are null until LoadFromUJObject has run.
 */
using System;
using System.Collections.Generic;
using SelveLix.Data;

// 战斗信息
[Serializable]
public class BattleInfo
{
	public const int BT_BATTLESTATE_INIT = 1;
	public const int BT_BATTLESTATE_WAIT = 2;
	public const int BT_BATTLESTATE_BEGIN = 3;
	public const int BT_BATTLESTATE_END = 4;
    public const int BT_BATTLESTATE_FREE = 5;
    public const int BT_BATTLESTATE_DESTROY = 6;

    #region public field

    public long id; //战斗编号
    public int state; //战斗状态
    public int waitTime; //战斗准备时间
    public long startTime; //战斗开始时间

    public List<BattleArmy> armyList;
    public List<BattlePlayer> playerList;
    public List<PVEAIPolicy> policieList;
    /// <summary>
    /// Starts at 1, but LoadFromUJObject overwrites it with the sceid value on every load.
    /// </summary>
    public int sceneId = 1;

    #endregion public field

    public void LoadFromUJObject(UJObject param)
    {
        this.id = param.GetLong("bid");
        this.state = param.GetInt("batstate");
        this.sceneId = param.GetInt("sceid");
        // 玩家战斗信息列表(含军队信息）
        UJArray ba = param.GetUJArray("batarr");
        // All three lists are recreated on each load, so a reload discards previous players,
        // armies and policies instead of merging them.
        this.armyList = new List<BattleArmy>();
        this.playerList = new List<BattlePlayer>();
        this.policieList = new List<PVEAIPolicy>();

        int length = 0;
        if (ba != null && ba.Size() > 0)
        {
            length = ba.Size();
            for (int k = 0; k < length; k++)
            {
                // 玩家信息
                UJObject player = ba.GetUJObject(k);
                BattlePlayer bp = new BattlePlayer();
                // armyList ends up holding the same BattleArmy objects as each player's own list,
                // so changes made through either list are visible in both, and each army's owner
                // back-reference stays valid.
                bp.LoadFromUJObject(player);
                // 军队信息
                bp.LoadArmyListFromUJArray(player.GetUJArray("army"));
                // 玩家对象
                this.playerList.Add(bp);
                // 把玩家的所有军队添加到统一的集合
                this.armyList.AddRange(bp.armyList);
            }
        }

        this.policieList = new List<PVEAIPolicy>();
        ba = param.GetUJArray("policy");
        if (ba != null && ba.Size() > 0)
        {
            length = ba.Size();
            for (int i = 0; i < length; i++)
            {
                UJObject policy = ba.GetUJObject(i);
                PVEAIPolicy p = new PVEAIPolicy();
                p.LoadFromUJObject(policy);
                this.policieList.Add(p);
            }
        }
    }

    #region public property

    public BattlePlayer Self
    {
        // Matches player ids against the current user's CityId through GetPlayerById, returning
        // null when the user is not among the players.
        get { return this.GetPlayerById(UserManager.Instance.playerInfo.CityId); }
    }

    public BattlePlayer Offense
    {
        // When several players share a side, Offense and Defense return only the first one in
        // payload order.
        get { return this.GetPlayerByExpType(BattlePlayer.OFFENSE); }
    }

    public BattlePlayer Defense
    {
        get { return this.GetPlayerByExpType(BattlePlayer.DEFENSE); }
    }

    public BattlePlayer GetPlayerById(long id)
    {
        foreach (var player in this.playerList)
        {
            if (player.id == id)
                return player;
        }
        return null;
    }

    private BattlePlayer GetPlayerByExpType(int type)
    {
        foreach (var player in this.playerList)
        {
            if (player.expType == type)
                return player;
        }
        return null;
    }

    public BattleArmy getBattleArmyById(long id)
    {
        foreach (var army in this.armyList)
        {
            if (army.id == id)
                return army;
        }
        return null;
    }

    /// <summary>
    /// Looks through every non-null player's generals and returns the first player owning a general
    /// whose AttData.Id equals generalId; null if none matches.
    /// </summary>
    public BattlePlayer GetBattlePlayerByGeneralId(long generalId)
    {
        List<BattlePlayer> playerList = this.playerList;
        for (int i = 0; i < playerList.Count; i++)
        {
            BattlePlayer battlePlayer = playerList[i];
            if (battlePlayer != null)
            {
                foreach (GeneralInfo generalInfo in battlePlayer.generalList)
                {
                    if (generalInfo.AttData.Id == generalId)
                    {
                        return battlePlayer;
                    }
                }
            }
        }
        return null;
    }

    public List<BattlePlayer> PlayerList
    {
        get { return this.playerList; }
    }

    public List<BattleArmy> ArmyList
    {
        get { return this.armyList; }
    }

    public PVEAIPolicy GetPolicyById(int id)
    {
        foreach (var policy in this.policieList)
        {
            if (policy.id == id)
                return policy;
        }
        return null;
    }

    #endregion

}
