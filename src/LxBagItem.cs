/*
 * Holds item records and the data for upgrading one item. BagItem copies every field of a server
 * item object into public fields. BagItemUpgradeInfo combines a current item, the item it would
 * become, a success rate, an optional required item and a cost map keyed by resource display type.
 * Two entries of that map are also kept as separate cash and goods costs for quick checks.
 */
using System;
using System.Collections.Generic;
using SelveLix.Data;
using UnityEngine;

/// <summary>
/// Marked serializable, so Unity's serializer can include its public fields.
/// </summary>
[Serializable]
public class BagItem
{
    public long id;
    public long cid;
    public int count;
    public int durability;
    public int slot;
    public int itemId;
    public string name;
    public int icon;
    public int itemClass;
    public int subClass;
    public int itemLevel;
    public int quality;
    public int requiredLevel;
    public int sellPrice;
    public int maxDurability;
    public int inventoryType;
    public int attackBonus;
    public int defenseBonus;
    public int hitpointBonus;
    public int attractBonus;
    public int repairCostGold;
    public int repairCostCash;
    public int uplimit;
    public int charm;
    public int execution;
    public int production;
    public int drill;

    public BagItem()
    {
    }

    public void LoadFromUJObject(UJObject param)
    {
        this.id = param.GetLong("id");
        this.cid = param.GetLong("cid");
        this.count = param.GetInt("count");
        this.durability = param.GetInt("curdurabi");
        this.slot = param.GetInt("slot");
        this.itemId = param.GetInt("itemid");
        this.name = param.GetUtfString("name");
        this.icon = param.GetInt("icon");
        this.itemClass = param.GetInt("class");
        this.subClass = param.GetInt("subclass");
        this.itemLevel = param.GetInt("itelevel");
        this.quality = param.GetInt("quali");
        this.requiredLevel = param.GetInt("reqlevel");
        this.sellPrice = param.GetInt("sellprice");
        this.maxDurability = param.GetInt("oridurabi");
        this.inventoryType = param.GetInt("invtype");
        this.attackBonus = param.GetInt("attack");
        this.defenseBonus = param.GetInt("defence");
        this.hitpointBonus = param.GetInt("hitpoint");
        this.attractBonus = param.GetInt("attract");
        this.repairCostGold = param.GetInt("repgold");
        this.repairCostCash = param.GetInt("repcash");
        this.uplimit = param.GetInt("uplimit");
        this.charm = param.GetInt("charm");
        this.production = param.GetInt("production");
        this.execution = param.GetInt("execut");
        this.drill = param.GetInt("drill");
    }

    /// <summary>
    /// Copies only the template item id, icon, quality and item level; instance data such as id,
    /// count and durability stays as it was.
    /// </summary>
    public void Update(BagItem item)
    {
        this.itemId = item.itemId;
        this.icon = item.icon;
        this.quality = item.quality;
        this.itemLevel = item.itemLevel;
    }
}

/// <summary>
/// 强化信息类
/// </summary>
public class BagItemUpgradeInfo
{
    public BagItem currentBagItem;
    public BagItem targetBagItem;
    public float successRate;
    public BagItem needBagItem;
    public Dictionary<int, int> costResMap;

    /// <summary>
    /// Stay 0 unless the resource array holds display types 12 and 10 respectively, in which case
    /// HasCostCash and HasCostGood return false.
    /// </summary>
    private int costCash = 0;
    private int costGood = 0;

    public BagItemUpgradeInfo()
    {
    }

    public void LoadFromUJObject(UJObject param)
    {
        currentBagItem = new BagItem();
        currentBagItem.LoadFromUJObject(param.GetUJObject("curitem"));
        targetBagItem = new BagItem();
        targetBagItem.LoadFromUJObject(param.GetUJObject("aftitem"));
        successRate = param.GetFloat("rate");
        UJArray arr = param.GetUJArray("needitem");
        // The "needitem" array must be present. Only its first element is used, and an empty array
        // leaves needBagItem null.
        if (arr.Size() > 0)
        {
            needBagItem = new BagItem();
            needBagItem.LoadFromUJObject(arr.GetUJObject(0));
        }
        UJArray resArray = param.GetUJArray("resdata");
        costResMap = new Dictionary<int, int>();
        for (int i = 0, count = resArray.Size(); i < count; i++)
        {
            UJObject resItem = resArray.GetUJObject(i);
            int amount = resItem.GetInt("count");
            int resType = resItem.GetInt("display");
            // A repeated display type overwrites the earlier amount. Example: entries {display 12,
            // count 50} and {display 10, count 3} set costCash to 50, costGood to 3, and both map
            // keys.
            costResMap[resType] = amount;
            if (resType == 12)
            {
                costCash = amount;
            }
            else if (resType == 10)
            {
                costGood = amount;
            }
        }
    }

    public int CostCash
    {
        get
        {
            return this.costCash;
        }
    }

    public bool HasCostCash()
    {
        return costCash > 0;
    }

    public bool HasCostGood()
    {
        return costGood > 0;
    }

    public int CostGood
    {
        get
        {
            return this.costGood;
        }
    }

}
