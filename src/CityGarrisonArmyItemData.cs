/*
 * One army line inside a garrison list, read from 'disid', 'armyid', 'armytype' and 'count' by
 * LoadFromUJObject; CityGarrisonArmysData creates one for each array element. Every field also has
 * a public setter, so an entry can be changed after loading.
 */
using SelveLix.Data;

public class CityGarrisonArmyItemData
{
    private int displayId;
    private int armyId;
    private int armyType;
    private int armyCount;
    public CityGarrisonArmyItemData()
    {
    }

    public void LoadFromUJObject(UJObject param)
    {
        displayId = param.GetInt("disid");
        armyId = param.GetInt("armyid");
        armyType = param.GetInt("armytype");
        armyCount = param.GetInt("count");
    }

    public int ArmyCount
    {
        get { return armyCount; }
        set { armyCount = value; }
    }

    public int ArmyId
    {
        get { return armyId; }
        set { armyId = value; }
    }

    public int ArmyType
    {
        get { return armyType; }
        set { armyType = value; }
    }

    public int DisplayId
    {
        get { return displayId; }
        set { displayId = value; }
    }
}
