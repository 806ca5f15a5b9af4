/*
 * Holds what opening a locked crop plot costs: six resource amounts and a list of requirement
 * entries. LoadFromUJObject reads the costs and builds one CityRequireConditonData for each
 * element of the 'rbps' array. UpdateCropUnopenData copies another instance's values in.
 * CityBuilding creates one of these per building and refreshes it through its own
 * UpdateCropUnopenData.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLix.Data;

public class CBCropUnopenData {

    // attribute

    private List<CityRequireConditonData> requireBuildings;
    private int costGold;
    private int costFood;
    private int costWood;
    private int costStone;
    private int costIron;
    private int costCash;

    // method
    public CBCropUnopenData() {    }

    public void LoadFromUJObject(UJObject param){
        this.costGold = param.GetInt("cgold");
        this.costFood = param.GetInt("cfood");
        this.costWood = param.GetInt("cwood");
        this.costStone = param.GetInt("cstone");
        this.costIron = param.GetInt("ciron");
        this.costCash = param.GetInt("ccash");
        UJArray rbpsArray = param.GetUJArray("rbps");
        // The list is made before the null check, so RequireBuildings is never null after a load;
        // it is empty when 'rbps' is absent.
        requireBuildings = new List<CityRequireConditonData>();
        if (rbpsArray != null)
        {
            int size = rbpsArray.Size();
            for (int i = 0; i < size; i++)
            {
                UJObject item = rbpsArray.GetUJObject(i);
                CityRequireConditonData requireConditonData = new CityRequireConditonData();
                requireConditonData.LoadFromUJObject(item);
                requireBuildings.Add(requireConditonData);
            }
        }

    }

    public void UpdateCropUnopenData(CBCropUnopenData other) {
        this.costGold = other.costGold;
        this.costFood = other.costFood;
        this.costWood = other.costWood;
        this.costStone = other.costStone;
        this.costIron = other.costIron;
        this.costCash = other.costCash;
        // Copies the reference, not the entries, so both instances then share one list and a
        // change made through either shows in the other.
        this.requireBuildings = other.requireBuildings;
    }

    public int CostFood { get { return costFood; } }
    public int CostGold { get { return costGold; } }
    public int CostIron { get { return costIron; } }
    public int CostStone { get { return costStone; } }
    public int CostWood { get { return costWood; } }
    public List<CityRequireConditonData> RequireBuildings {	get {return requireBuildings; }}	
	public int CostCash{ get{ return costCash;}}
  
}
