/*
 * Builds the battle-warning list. LoadFromUJObject parses each entry into a BattleWarningItemData,
 * keeps only entries that pass CheckDataInRange, sorts them by battle state through
 * MyBattleWarningItemComparer and stores them in batWarningDatas. CompareListDatas tells whether
 * another snapshot differs from this one by battle id and state, and CheckThrowBatState condenses
 * the list into a single status code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelveLix.Data;



/// <summary>
/// 战斗预警 内容数据  
/// </summary>
public class BattleWarningContentData
{
    //	当前服务器时间
    private long systemTime;

    //战斗预警 列表数据
    public List<BattleWarningItemData> batWarningDatas;

    private int sid;

    public BattleWarningContentData()
    {

    }

    /// <summary>
    ///从Ujobject中获取战斗预警数据
    /// </summary>
    /// <param name="param"></param>
    public void LoadFromUJObject(UJObject param)
    {
        this.sid = param.GetInt("sid");
        systemTime = param.GetLong("systime");
        UJArray ja = param.GetUJArray("data");
        // Recreated on every load, so an absent data array leaves an empty list rather than null.
        batWarningDatas = new List<BattleWarningItemData>();

        ArrayList resultList = new ArrayList();
        if (ja != null)
        {
            for (int k = 0; k < ja.Size(); k++)
            {
                BattleWarningItemData battleWarningitemData = new BattleWarningItemData();

                battleWarningitemData.LoadFromUJObject(ja.GetUJObject(k));

                // Only entries with battleId -1 or state 3 pass, so real battles in state 2, 4 or
                // any other state never reach the list.
                if (battleWarningitemData.CheckDataInRange())
                {
                    resultList.Add(battleWarningitemData);
                }
            }
        }
        // Entries are ordered by ascending BatState; ArrayList.Sort is not stable, so entries with
        // equal state may lose their payload order.
        IComparer myComparer = new MyBattleWarningItemComparer();
        // Call the Sort method with the custom comparer.
        resultList.Sort(myComparer);

        foreach (object resultItem in resultList)
        {
            if (resultItem is BattleWarningItemData)
            {
                batWarningDatas.Add(resultItem as BattleWarningItemData);
            }
        }
    }

    /// <summary>
    /// 获取列表数据
    /// </summary>
    /// <returns></returns>
    public List<BattleWarningItemData> BatWarningDatas
    {
        get { return batWarningDatas; }
        set { batWarningDatas = value; }
    }

    /// <summary>
    /// 对比两组数据是否不同
    /// </summary>
    /// <param name="otherContentData"></param>
    /// <returns></returns>
    public bool CompareListDatas(BattleWarningContentData otherContentData)
    {
        // Returns true when the lists differ. The argument must not be null, because its
        // BatWarningDatas is read straight away. The same object or the same list reference counts
        // as unchanged.
        if (otherContentData == this)
        {
            return false;
        }else if (otherContentData.BatWarningDatas == this.batWarningDatas)
        {
            return false;
        }else if(otherContentData.BatWarningDatas!=null)
        {
            if (this.batWarningDatas == null) 
            {
                return true;
            }else if (this.batWarningDatas.Count !=otherContentData.BatWarningDatas.Count) 
            {
                return true;
            }else
            {
                // Entries are compared pairwise by position, so the same battles in a different
                // order count as a change; a pair differs when battle id or state differs.
                for (int i = 0; i < this.batWarningDatas.Count;i++ )
                {
                    if (this.batWarningDatas[i].CheckBattleWarningItemDifferent(otherContentData.BatWarningDatas[i]))
                    {
                        return true;
                    }
                }
                return false;

            }
        }else
        {
            // Reached when the other list is null but this one is not, since two null lists were
            // already caught by the reference check.
            return true;
        }
        
    }

    /// <summary>
    /// 服务器当前时间
    /// </summary>
    public long SystemTime
    {
        get { return systemTime; }
        set { systemTime = value; }
    }
 
    /// <summary>
    /// Returns 2 when the list is null or empty, 4 when at least one entry is in battle per
    /// CheckDataInBattle, and 3 otherwise; for a list built by LoadFromUJObject, 3 means every kept
    /// entry has battleId -1.
    /// </summary>
    public int CheckThrowBatState()
    {

        if (batWarningDatas == null) 
        {
            return 2;
        }
        if (batWarningDatas.Count == 0) 
        {
            return 2;
        }
        bool onBattle = false;
        for (int i = 0; i < batWarningDatas.Count;i++ )
        {
            BattleWarningItemData itemData = batWarningDatas[i];
            if (itemData.CheckDataInBattle())
            {
                onBattle = true;
                break;
            }
        }
        return onBattle?4:3;

    }
}

/// <summary>
/// 战斗排序
/// </summary>
class MyBattleWarningItemComparer : System.Collections.Generic.Comparer<BattleWarningItemData>
{
    public MyBattleWarningItemComparer() { }
    /// <summary>
    /// The difference is negative when x has the lower state, so lower states sort first; states 3
    /// and 4 give -1. ArrayList.Sort reaches this method through the non-generic IComparer that
    /// Comparer&lt;T&gt; implements.
    /// </summary>
    public override int Compare(BattleWarningItemData x, BattleWarningItemData y)
    {
        return x.BatState - y.BatState;

    }
}

/// <summary>
/// 战斗预警  列表 项       数据
/// </summary>
public class BattleWarningItemData
{
    //***********从后台返回的所有数据***************//
    //战场编号
    private long battleId;
    //战斗状态
    private int batState;

    //战场发生时间
    private long batTime;

    //战时持续时间
    private long durtime;

    //阵营身份1-发起者  2-被攻击
    private int faction;

    public string battleSvrAddr;

    //服务器返回的战场所在城市的名称
    private string locationCityName;

    //服务器返回的我方城市的名称
    private string myCityName;

    //服务器返回的敌方城市的名称
    private string enemyCityName;

    // 服务器上使用的战斗场景id
    private int sceneId;

    private long myLeaugeId;  //我方联盟编号
    private long enemyLeaugeId;  //敌方联盟编号
    public BattleWarningItemData()
    {

    }

    /// <summary>
    /// 按照数据返回的协议 加载具体的数据
    /// </summary>
    /// <param name="param"></param>
    public void LoadFromUJObject(UJObject param)
    {

        battleId = param.GetLong("bid");
        batState = param.GetInt("batstate");
        batTime = param.GetLong("time");
        // durtime is read only for a real battle (id other than -1) in state 3; otherwise it keeps
        // its previous value, 0 for a new instance.
        if (battleId != -1)
        {
            switch (batState)
            {
                case 3:
                    durtime = param.GetLong("durtime");
                    break;
                case 4:
                    break;
            }
        }
        sceneId = param.GetInt("sceneid");
        faction = param.GetInt("faction");
        locationCityName = param.GetUtfString("locname");
        myCityName = param.GetUtfString("sname");
        enemyCityName = param.GetUtfString("ename");
        battleSvrAddr = param.GetUtfString("server");
        this.myLeaugeId = param.GetLong("sleagueid");
        this.enemyLeaugeId = param.GetLong("eleagueid");

    }


    /// <summary>
    /// 对比两个ItemData的数据是否不同
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool CheckBattleWarningItemDifferent(BattleWarningItemData other)
    {
        // Two entries count as equal when battle id and state match; times, names and league ids
        // are ignored.
        if (battleId != other.battleId)
        {
            return true;
        }
        if (batState != other.batState)
        {
            return true;
        }
        return false;
    }

    //当前我方玩家是否是 Attacker
    public bool IsPlayerAttacker()
    {
        return faction == 1;
    }


    public int BatState
    {
        get { return batState; }
    }

    public long BatTime
    {
        get { return batTime; }
    }

    public long BattleId
    {
        get { return battleId; }
    }

    public string EnemyCityName
    {
        get { return enemyCityName; }
    }

    public string LocationCityName
    {
        get { return locationCityName; }
    }

    public string MyCityName
    {
        get { return myCityName; }
    }

    /// <summary>
    /// True only for a real battle (id other than -1) in state 3; states 2, 4 and any other value
    /// give false.
    /// </summary>
    public bool CheckDataInBattle()
    {
        if (battleId == -1)
        {
            return false;
        }
        int myState = BatState;
        switch (myState)
        {
            case 2:
                return false;
            case 3:
                return true;
            case 4:
                return false;
        }
        return false;
    }

    /// <summary>
    /// Differs from CheckDataInBattle only for battleId -1, which is accepted here; for example an
    /// entry with id -1 in state 2 is kept in the list but is not counted as in battle.
    /// </summary>
    public bool CheckDataInRange()
    {
        if (battleId == -1)
        {
            return true;
        }
        int myState = BatState;
        switch (myState)
        {
            case 2:
                return false;
            case 3:
                return true;
            case 4:
                return false;
        }
        return false; 
    }

    /// <summary>
    /// Returns -1 when battleId is -1 and otherwise the raw state.
    /// </summary>
    public int CheckBattState()
    {
        if (battleId == -1)
        {
            return -1;
        }
        return batState;
    }

    public long Durtime
    {
        get { return this.durtime; }
    }

    public int SceneId
    {
        get { return this.sceneId; }
    }

    public long EnemyLeaugeId
    {
        get { return this.enemyLeaugeId; }
    }

    /// <summary>
    /// A league id above 0 counts as present, so 0 and negative ids both mean no league.
    /// </summary>
    public bool HasMyLeague()
    {
        return this.myLeaugeId > 0;
    }

    public bool HasEnemyLeague()
    {
        return this.enemyLeaugeId > 0;
    }

    public long MyLeaugeId
    {
        get { return this.myLeaugeId; }
    }
}
