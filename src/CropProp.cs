/*
 * One row of crop upgrade data: level and required level, type, the cost and yield of five
 * resources, a time, a lordgold amount, an addition value and a list of unlock conditions.
 * LoadFromUJObject reads all of these. Each element of 'rbps' becomes a ConditonData pair of its
 * 'state' and 'desc'. HasLordgold and HasAddition test for positive values, and IsType compares
 * the type field.
 */
using UnityEngine;
using SelveLix.Data;
using System.Collections.Generic;

public class CropProp {

    public const int STAGE_ENABLE = 1; // 造田升级条件成功
    public const int STAGE_DISABLE = 2; // 造田升级条件失败

    // attribute
    private int id;
    private int level;
	private string name;
    private int requestLevel;
    private int type;
    private int costFood;
    private int costWood;
    private int costStone;
    private int costIron ;
    private int costGold ;
    private int provideFood ;
    private int provideWood ;
    private int provideStone ;
    private int provideIron;
    private int provideGold;
    private long costTime;
    private int lordgold;
    private List<ConditonData<int, string>> conditon;
    
    private float additionRes;
    // method
    public CropProp() { }

    public void LoadFromUJObject(UJObject param){
        this.id = param.GetInt("id");
        this.level = param.GetInt("level");
        this.requestLevel= param.GetInt("reqlev");
        this.name = param.GetUtfString("name");
        this.type= param.GetInt("type");
        this.costFood= param.GetInt("cfood");
        this.costWood= param.GetInt("cwood");
        this.costStone= param.GetInt("cstone");
        this.costIron= param.GetInt("ciron");
        this.costGold= param.GetInt("cgold");
        this.provideFood= param.GetInt("pfood");
        this.provideWood= param.GetInt("pwood");
        this.provideStone= param.GetInt("pstone");
        this.provideIron= param.GetInt("piron");
        this.provideGold= param.GetInt("pgold");
        this.costTime= param.GetLong("ctime");
        this.lordgold = param.GetInt("lordgold");

        this.additionRes= param.GetFloat("addition");
        



        // The list is created before reading; 'rbps' must be present, because Size() is called on
        // it without a check. CityRequireConditonData reads the same 'state' and 'desc' keys from
        // entries of this array.
        this.conditon = new List<ConditonData<int, string>>();
        UJArray rbpsArray = param.GetUJArray("rbps");
        for (int i = 0; i < rbpsArray.Size(); i++) {
            UJObject item = rbpsArray.GetUJObject(i);
            // Type1 gets the 'state' integer and Type2 gets the 'desc' text, in that order.
            ConditonData<int, string> cd = new ConditonData<int, string>(item.GetInt("state"), item.GetUtfString("desc"));
            conditon.Add(cd);
        }
    }

    /// <summary>
    /// Exact match only: a row with type 3 answers true for 3 and false for every other value.
    /// </summary>
    public bool IsType(int type) {
        return this.type == type;
    }
    public int Id { get { return id; } }
    /// <summary>
    /// Level, RequestLevel and most costs and yields have setters, so a row can be adjusted after
    /// loading; Id, Type, CostGold, CostTime and AdditionRes cannot.
    /// </summary>
    public int Level { get { return level; }  set { level = value;}}
	public int RequestLevel { get { return requestLevel; } set { requestLevel = value; } }
    public long CostTime { get { return costTime; } }
    public int Type { get { return type; } }
    public int CostGold { get { return costGold; } }
    public int CostFood { get { return costFood; } set { costFood = value; } }
    public int CostWood { get { return costWood; } set { costWood = value; } }
    public int CostStone { get { return costStone; } set { costStone = value; } }
    public int CostIron { get { return costIron; } set { costIron = value; } }
    public int ProvideFood { get { return provideFood; } set { provideFood = value; } }
    public int ProvideWood { get { return provideWood; } set { provideWood = value; } }
    public int ProvideStone { get { return provideStone; } set { provideStone = value; } }
    public int ProvideIron { get { return provideIron; } set { provideIron = value; } }
    public int ProvideGold { get { return provideGold; } set { provideGold = value; } }
    public int Lordgold { get { return lordgold; } set { lordgold = value; } }
    /// <summary>
    /// Zero or negative counts as none: lordgold 0 gives false, and 5 gives true.
    /// </summary>
    public bool HasLordgold() {	return lordgold > 0;	}

    public float AdditionRes{get { return additionRes;}}
    /// <summary>
    /// The same rule for the float: an additionRes of 0.1 gives true, and 0 gives false.
    /// </summary>
    public bool HasAddition() { return additionRes > 0; }

    
    public List<ConditonData<int, string>> Conditon { get { return conditon; } }
}
