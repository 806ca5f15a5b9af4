/*
 * Groups a general's name with the list of army lines stationed under it. LoadFromUJObject reads
 * 'genname' and turns each element of the 'army' array into a CityGarrisonArmyItemData.
 */
using System.Collections.Generic;
using SelveLix.Data;

public class CityGarrisonArmysData
{
    private string generalName;
    private List<CityGarrisonArmyItemData> armyItemData;
    public CityGarrisonArmysData() { }

    public void LoadFromUJObject(UJObject param) {

        generalName = param.GetUtfString("genname");
        UJArray armyArray = param.GetUJArray("army");
        // Expects 'army' to be present, because Size() is called on it directly.
        int length = armyArray.Size();
        armyItemData = new List<CityGarrisonArmyItemData>();
        for (int i = 0; i < length; i++)
        {
            // 停驻部队
            CityGarrisonArmyItemData cgaId = new CityGarrisonArmyItemData();
            cgaId.LoadFromUJObject(armyArray.GetUJObject(i));
            armyItemData.Add(cgaId);
        }

    }

    public List<CityGarrisonArmyItemData> ArmyItemData { get { return armyItemData; } set { armyItemData = value; } }
    public string GeneralName { get { return generalName; } set { generalName = value; } }

}
