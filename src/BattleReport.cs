/*
 * Parses a battle report. LoadFromUJObject reads mode-specific extras first (lottery data for mode
 * 1, a PVE score for modes 2 and 9), then the common header, the per-side ExpPlayer list and the
 * loot list. Loot is reorganised so that bag items keep their own entries, all other items with
 * the same displayId are merged into one entry with summed count, and bag items come first.
 * GetScoreLevel turns the PVE score into a 0 to 8 grade for display.
 */
using System;
using System.Collections.Generic;
using SelveLix.Data;

// 战斗报告
[Serializable]
public class BattleReport
{
    #region public constant

    public const int WIN = 1; //胜利
    public const int FAIL = 2; //失败

    /// <summary>
    /// 战斗阵营进攻方
    /// </summary>
    public const int CAMP_OFFENSE = 1;

    /// <summary>
    /// 战斗阵营防守方
    /// </summary>
    public const int CAMP_DEFENSE = 2;

    /// <summary>
    /// 战报未读状态
    /// </summary>
    public const int REPORT_UNREAD = 1;

    /// <summary>
    /// 战报已读状态
    /// </summary>
    public const int REPORT_READ = 2;


    public const int LOTTERY_STATE_CAN = 1;
    public const int LOTTERY_STATE_NO = 2;
    #endregion

    #region public field

    public long id; //战报编号
    public string subject; //战报标题
    public int result; //战斗结果
    public string title; //战报标题
    public int readState; //战报已读、未读状态
    public int unread;
    public long createTime; //战报创建时间
    public List<ExpPlayer> expPlList;
    public List<Trophies> listTrophies;
    public int lotteryState; // 抽奖状态
    public int time; // 抽奖次数

    /// <summary>
    /// Set only for modes 2 and 9; for other modes it stays 0, so a win in those modes grades as 1.
    /// </summary>
    private int pveBatScore; // pve战斗评分
    private int batType; // 玩法

    public int BatType
    {
        get { return batType; }
    }
    #endregion


    public BattleReport()
    {

    }

    /// <summary>
    /// Scales the grade to a fraction of 8, for example grade 7 gives 0.875 and a lost battle gives
    /// 0.
    /// </summary>
    public float GetScoreShowLevel()
    {
        return this.GetScoreLevel() / 8f;
    }

    /// <summary>
    /// A result other than WIN gives 0. For a win, the score falls into bands with exclusive lower
    /// bounds: 72 gives 7, 80 gives 7, 81 gives 8, and 15 or below gives 1.
    /// </summary>
    public int GetScoreLevel()
    {
        if (this.result == WIN)
        {
            if (this.pveBatScore > 80) return 8;
            else if (this.pveBatScore > 70 && this.pveBatScore <= 80) return 7;
            else if (this.pveBatScore > 55 && this.pveBatScore <= 70) return 6;
            else if (this.pveBatScore > 45 && this.pveBatScore <= 55) return 5;
            else if (this.pveBatScore > 35 && this.pveBatScore <= 45) return 4;
            else if (this.pveBatScore > 25 && this.pveBatScore <= 35) return 3;
            else if (this.pveBatScore > 15 && this.pveBatScore <= 25) return 2;

            return 1;
        }

        return 0;
    }

    public void LoadFromUJObject(UJObject param)
    {
        this.batType = param.GetInt("batmode");
        // Modes other than 1, 2 and 9 read neither lottery nor score, leaving lotteryState, time
        // and pveBatScore at their previous values.
        switch (this.batType)
        {
            case 1:
                {
                    var lottery = param.GetUJObject("lotter");
                    // When the lotter object is absent, lotteryState and time are left unchanged.
                    if (lottery != null)
                    {
                        this.lotteryState = lottery.GetInt("state");
                        this.time = lottery.GetInt("time");
                    }
                }
                break;
            case 2:
            case 9:
                {
                    this.pveBatScore = param.GetInt("score");
                }
                break;
        }
        this.id = param.GetLong("id");
        this.subject = param.GetUtfString("subject");
        this.title = param.GetUtfString("title");
        this.unread = param.GetInt("unrea");
        this.readState = param.GetInt("reasta");
        this.createTime = param.GetLong("cretim");
        this.result = param.GetInt("result");
        this.expPlList = new List<ExpPlayer>();
        UJArray ja = param.GetUJArray("army");
        if (ja != null)
        {
            int length = ja.Size();
            for (int i = 0; i < length; i++)
            {
                UJObject ep = ja.GetUJObject(i);
                ExpPlayer eplayer = new ExpPlayer();
                eplayer.LoadFromUJObject(ep);
                this.expPlList.Add(eplayer);
            }
        }

        UJArray tropits = param.GetUJArray("lootarr");
        this.listTrophies = new List<Trophies>();
        if (tropits != null)
        {
            int size = tropits.Size();
            // Non-bag items are keyed by displayId; bag items go to a separate list and are never
            // merged, even when their displayIds match.
            Dictionary<int, Trophies> equip = new Dictionary<int, Trophies>();
            List<Trophies> bagitem = new List<Trophies>();
            List<Trophies> other = new List<Trophies>();
            for (int i = 0; i < size; i++)
            {
                Trophies t = new Trophies();
                t.LoadFromUJObject(tropits.GetUJObject(i));
                if (t.mainClass == Trophies.BAGITEM)
                {
                    bagitem.Add(t);
                }
                else
                {
                    Trophies ts;
                    // TryGetValue leaves ts null when the key is new, so the first item with a
                    // given displayId is stored and later ones only add their count to it: counts
                    // 2 and 3 under one displayId become a single entry of 5, and the later
                    // Trophies objects are not kept.
                    equip.TryGetValue(t.displayId, out ts);

                    if (ts == null)
                    {
                        equip.Add(t.displayId, t);
                    }
                    else
                    {
                        ts.count = ts.count + t.count;
                    }
                }
            }

            foreach (Trophies t in equip.Values)
            {
                other.Add(t);
            }

            // Final order is all bag items in payload order, followed by the merged items in the
            // dictionary's enumeration order.
            foreach (var trophy in bagitem)
            {
                this.listTrophies.Add(trophy);
            }

            foreach (var trophy in other)
            {
                this.listTrophies.Add(trophy);
            }
        }
    }


    #region public property

    /// <summary>
    /// 获取战斗结果：1胜利，2失败
    /// </summary>
    public int Result
    {
        get { return this.result; }
    }

    /// <summary>
    /// Returns the first ExpPlayer whose Camp equals camp, or null when none matches; expPlList is
    /// null before LoadFromUJObject runs.
    /// </summary>
    public ExpPlayer GetExpPlayerByCamp(int camp)
    {
        foreach (var player in this.expPlList)
        {
            if (player.Camp == camp)
                return player;
        }
        return null;
    }

    /// <summary>
    /// 战报创建时间
    /// </summary>
    public long CreateTime
    {
        get { return this.createTime; }
    }

    /// <summary>
    /// 具体战报信息
    /// </summary>
    public List<ExpPlayer> ExpPlList
    {
        get { return this.expPlList; }
    }

    /// <summary>
    /// 战报编号
    /// </summary>
    public long Id
    {
        get { return this.id; }
    }

    /// <summary>
    /// 战报已读、未读状态
    /// </summary>
    public int ReadState
    {
        get { return this.readState; }
    }

    /// <summary>
    /// 战报标题
    /// </summary>
    public string Subject
    {
        get { return this.subject; }
    }

    /// <summary>
    /// 战报标题
    /// </summary>
    public string Title
    {
        get { return this.title; }
    }

    public int Unread
    {
        get { return this.unread; }
    }

    // 抽奖次数
    public int Times
    {
        get { return time; }
    }

    public List<Trophies> ListTrophies
    {
        get
        {
            return listTrophies;
        }

        set
        {
            listTrophies = value;
        }
    }

    public int PveBatScore
    {
        get
        {
            return pveBatScore;
        }
    }

    public int LotteryState
    {
        get { return this.lotteryState; }
    }
    #endregion
}
