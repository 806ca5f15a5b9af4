/*
 * Records one army's line in a battle report: its name and id with the total count and the losses,
 * read from a UJObject and exposed through getters.
 */
using System;
using SelveLix.Data;

[Serializable]
public class ReportArmy
{
    //军队名称
    public string name;

    //军队ID
    public int armyId;

    //军队总数量
    public int expCount;

    //损失数量
    public int loseCount;

    public void LoadFromUJObject(UJObject param)
    {
        this.name = param.GetUtfString("name");
        this.armyId = param.GetInt("armyid");
        this.expCount = param.GetInt("count");
        this.loseCount = param.GetInt("loss");
    }

    /// <summary>
    /// 军队总数量
    /// </summary>
    public int ExpCount
    {
        get { return this.expCount; }
    }

    /// <summary>
    /// 损失数量
    /// </summary>
    public int LoseCount
    {
        get { return this.loseCount; }
    }

    /// <summary>
    /// 军队名称
    /// </summary>
    public string Name
    {
        get { return this.name; }
    }
}
