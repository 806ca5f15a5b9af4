/*
 * Stores one army template. LoadFromUJObject copies identity, training costs and combat stats from
 * a UJObject, then turns the optional reqbui array into a list of BuildingPrototype entries naming
 * the buildings and levels needed to train it. Every member except SurCount is read-only after
 * loading, and the building list is rebuilt on each load, so callers see new values only after
 * another load.
 */
using System.Collections.Generic;
using SelveLix.Data;

public class ArmyInfo
{
    private int aid;    //军队模板ID
    private int pid;    //军事建筑模板ID
    private string name;    //名称
    private string description; //描述
    private int armyType;   //类型
    private int armyLevel;  //级别
    private int racial;     //种族：0神民、1龙裔、2人类
    private int costFood;   //消耗粮食
    private int costStone;  //消耗石头
    private int costWood;   //消耗木头
    private int costIron;
    private int costGold;   //消耗金币
    private int costPopulation; //消耗人口
    /// <summary>
    /// Read with GetFloat, unlike the integer costs, so fractional training times are kept.
    /// </summary>
    private float disciplineTime;   //训练时间
    /*战斗参数 start */
    private int life;   //生命值
    private float minAttack;    //最小攻击力
    private float maxAttack;    //最大攻击力
    private float defence;  //防御力
    private float attackRange;  //攻击范围
    private float moveSpeed;    //移动速度
    private float policeRange;  //警戒半径
    private float citywallAttack;   //对城墙攻击力
    private float correction;   //命中率修正
    private int armyCount;  //单位剩余数量
    private int idleSpace;  //单兵闲置空间（人口消耗）
    /// <summary>
    /// Built fresh in every LoadFromUJObject call, so it is empty rather than null when the payload
    /// has no reqbui array, and null only before the first load.
    /// </summary>
    private List<BuildingPrototype> requireBuildings;
    private float additionRes;
    /// <summary>
    /// Not read by LoadFromUJObject; it holds 0 or whatever a caller last assigned through
    /// SurCount.
    /// </summary>
    private int surCount;
    private float burden;
    /*战斗参数 end */

    public ArmyInfo()
    {
    }

    /// <summary>
    /// Reads every field in one pass; calling it again replaces all loaded values and the building
    /// list, while surCount is left as it was.
    /// </summary>
    public void LoadFromUJObject(UJObject param)
    {
        pid = param.GetInt("pid");
        aid = param.GetInt("aid");
        name = param.GetUtfString("name");
        description = param.GetUtfString("descr");
        armyType = param.GetInt("type");
        armyLevel = param.GetInt("level");
        racial = param.GetInt("racial");
        costFood = param.GetInt("cosfood");
        costWood = param.GetInt("coswood");
        costStone = param.GetInt("cosstone");
        costIron = param.GetInt("cosiron");
        costGold = param.GetInt("cosgold");
        costPopulation = param.GetInt("cospop");
        disciplineTime = param.GetFloat("distime");

        life = param.GetInt("life");
        minAttack = param.GetFloat("minAttack");
        maxAttack = param.GetFloat("maxAttack");
        defence = param.GetFloat("defence");
        attackRange = param.GetFloat("attrange");
        moveSpeed = param.GetFloat("movspeed");
        policeRange = param.GetFloat("polrange");
        citywallAttack = param.GetFloat("citattack");
        correction = param.GetFloat("corr");
        armyCount = param.GetInt("count");
        // IdleSpace takes its value from the surcount key; the separate surCount field is not
        // touched here.
        idleSpace = param.GetInt("surcount");
        additionRes = param.GetFloat("addition");
        burden = param.GetFloat("burden");
        requireBuildings = new List<BuildingPrototype>();
        UJArray ba = param.GetUJArray("reqbui");
        // The requirement array is optional; when it is absent the list stays empty, meaning no
        // building requirements are recorded.
        if (ba != null)
        {
            // The array size is cached in k before the loop; entries are appended in payload
            // order, and duplicates are kept as separate entries.
            for (int k = ba.Size(), r = 0; r < k; r++)
            {
                UJObject bui = ba.GetUJObject(r);
                BuildingPrototype bp = new BuildingPrototype();
                bp.Id = bui.GetInt("rpid");
                bp.Name = bui.GetUtfString("rpname");
                bp.Level = bui.GetInt("rpl");
                requireBuildings.Add(bp);
            }
        }
    }

    /// <summary>
    /// 军队模板ID
    /// </summary>
    public int Aid
    {
        get { return aid; }
    }

    public int ArmyCount
    {
        get { return armyCount; }
    }

    /// <summary>
    /// 可产 级别
    /// </summary>
    public int ArmyLevel
    {
        get { return armyLevel; }
    }

    /// <summary>
    /// 可产 类型
    /// </summary>
    public int ArmyType
    {
        get { return armyType; }
    }

    public float AttackRange
    {
        get { return attackRange; }
    }

    public float CitywallAttack
    {
        get { return citywallAttack; }
    }

    public float Correction
    {
        get { return correction; }
    }

    public int CostFood
    {
        get { return costFood; }
    }

    public int CostGold
    {
        get { return costGold; }
    }

    public int CostIron
    {
        get { return costIron; }
    }

    public int CostPopulation
    {
        get { return costPopulation; }
    }

    public int CostStone
    {
        get { return costStone; }
    }

    public int CostWood
    {
        get { return costWood; }
    }

    /// <summary>
    /// 可产 防御力
    /// </summary>
    public float Defence
    {
        get { return defence; }
    }

    /// <summary>
    /// 描述
    /// </summary>
    public string Description
    {
        get { return description; }
    }

    public float DisciplineTime
    {
        get { return disciplineTime; }
    }

    /// <summary>
    /// 军事建筑模板ID
    /// </summary>
    public int Pid
    {
        get { return pid; }
    }

    /// <summary>
    /// 单兵闲置空间（人口消耗），部队进攻防守后剩余的空间，人口约束，产生新部队后需要刷新
    /// </summary>
    public int IdleSpace
    {
        get { return idleSpace; }
    }

    public int Life
    {
        get { return life; }
    }

    public float MaxAttack
    {
        get { return maxAttack; }
    }

    public float MinAttack
    {
        get { return minAttack; }
    }

    public float MoveSpeed
    {
        get { return moveSpeed; }
    }

    /// <summary>
    /// 可产 名称
    /// </summary>
    public string Name
    {
        get { return name; }
    }

    /// <summary>
    /// 警戒半径
    /// </summary>
    public float PoliceRange
    {
        get { return policeRange; }
    }

    /// <summary>
    ///可产 种族
    /// </summary>
    public int Racial
    {
        get { return racial; }
    }

    /// <summary>
    /// 开启该军队训练条件
    /// </summary>
    public List<BuildingPrototype> RequireBuildings
    {
        get { return requireBuildings; }
    }

    public float AdditionRes
    {
        get { return additionRes; }
    }

    /// <summary>
    /// True only for a strictly positive AdditionRes, so 0 and negative values both count as no
    /// addition; for example 0.15 gives true and 0 gives false.
    /// </summary>
    public bool HasAddition()
    {
        return additionRes > 0;
    }

    /// <summary>
    /// The only writable property of this class; LoadFromUJObject never sets it, so its value comes
    /// entirely from callers.
    /// </summary>
    public int SurCount
    {
        get { return surCount; }
        set { surCount = value; }
    }

    public float Burden
    {
        get { return burden; }
    }
}
