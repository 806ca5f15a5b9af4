/*
 * Holds the storage view of a city: the current amount and the capacity of five resources, a
 * description and a protection value. LoadFromUJObject fills everything except Level. Level is
 * never read from the message, starts at 0 and changes only through its setter.
 */
using UnityEngine;
using SelveLix.Data;

public class CityStorageMyData  {

    private int level ; // 等级
    private int currentFood ; // 当前粮
    private int currentWood ; // 当前木
    private int currentStone ; // 当前石
    private int currentIron ; // 当前铁
	private int currentGold ; //当前金
    private int capacityFood ; // 粮容量
    private int capacityWood ; // 木容量
    private int capacityStone ; // 石容量
    private int capacityIron ; // 铁容量
	private int capacityGold ; //金容量
    private string desc; // 描述
	private float protectResourcePer ; // 主城资源保护
    
    public CityStorageMyData() { }

    public void LoadFromUJObject(UJObject param){
 
        // Amount keys end in 'amo' and capacity keys in 'cap'; nothing here checks an amount
        // against its capacity.
        currentFood = param.GetInt("fooamo");
        currentWood = param.GetInt("wooamo");
        currentStone= param.GetInt("stoamo");
        currentIron = param.GetInt("iroamo");
		currentGold = param.GetInt("golamo");
        capacityFood = param.GetInt("foocap");
        capacityWood = param.GetInt("woocap");
        capacityStone= param.GetInt("stocap");
        capacityIron = param.GetInt("irocap");
		capacityGold = param.GetInt("golcap");
        desc = param.GetUtfString("descri");
	 	// A float, so it can hold a fraction; nothing here applies it to the amounts.
	 	protectResourcePer = param.GetFloat("prote");    
    }

    /// <summary>
    /// Gold sits with the other four resources but uses its own keys, 'golamo' and 'golcap'.
    /// </summary>
    public int CapacityGold { get { return capacityGold; } }
	public int CurrentGold { get { return currentGold;} }
    public float ProtectResourcePer { get { return protectResourcePer; } }
    public int CurrentFood { get { return currentFood; } }
    public int CurrentWood { get { return currentWood; } }
    public int CurrentStone { get { return currentStone; } }
    public int CurrentIron { get { return currentIron; } }
    public int CapacityFood { get { return capacityFood; } }
    public int CapacityWood { get { return capacityWood; } }
    public int CapacityStone { get { return capacityStone; } }
    public int CapacityIron { get { return capacityIron; } }
    public string Desc { get { return desc; } }
    public int Level { get { return level; }	set { level = value; }}
}
