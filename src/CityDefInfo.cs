/*
 * Describes one city defence unit type: its costs, its combat stats and the buildings it requires.
 * LoadFromUJObject takes almost every value from the first element of the 'slacity' array, but
 * reads Correction and IdleSpace from the outer object. It also builds one BuildingPrototype for
 * each 'reqbui' entry. After loading, the object only exposes getters.
 */
using UnityEngine;
using SelveLix.Data;
using System.Collections.Generic;

public class CityDefInfo {

    // attribute
    private int id ;
    private string name; 
    private string description ; 
    private int armyType ;
    private int armyLevel ;
    private int racial ;
    private int costFood;
    private int costStone ;
    private int costWood ;
    private int costIron ;
    private int costGold ;
    private int costPopulation;
    private long disciplineTime ;
    private int life ;
    private float minAttack ;
    private float maxAttack ;
    private float defence ;
    private float attackRange ;
    private float moveSpeed ;
    private float policeRange ;
    private float citywallAttack ;
    
    private float correction;
    private int armyCount ;
    private int idleSpace ;
    /// <summary>
    /// Filled by LoadFromUJObject; null before the first load.
    /// </summary>
    private List<BuildingPrototype> requireBuildings;

    // method
    public CityDefInfo() { }

    public void LoadFromUJObject(UJObject param){

        // 这里不知为何用数组存对象，当对象，有数组时会很奇怪，这里取出0
        UJObject unit = param.GetUJArray("slacity").GetUJObject(0);

        // The 'slacity' array must be present and non-empty, because element 0 is read without a
        // check; any later elements are ignored.
        this.id = unit.GetInt("id");
        this.name = unit.GetUtfString("name");
        this.description = unit.GetUtfString("descr");
        this.armyType = unit.GetInt("type");
        this.armyLevel = unit.GetInt("level");
        this.racial= unit.GetInt("racial");
        this.costFood = unit.GetInt("cosfood");
        this.costWood = unit.GetInt("coswood");
        this.costStone= unit.GetInt("cosstone");
        this.costIron= unit.GetInt("cosiron");
        this.costGold= unit.GetInt("cosgold");
        this.costPopulation= unit.GetInt("cospop");
        // Read as a long from 'distime', while the costs beside it are integers.
        this.disciplineTime= unit.GetLong("distime");
        this.life= unit.GetInt("life");
        // minAttack and maxAttack are separate floats, and nothing here checks that the minimum is
        // not above the maximum.
        this.minAttack= unit.GetFloat("minAttack");
        this.maxAttack= unit.GetFloat("maxAttack");
        this.defence= unit.GetFloat("defence");
        this.attackRange= unit.GetFloat("attrange");
        this.moveSpeed= unit.GetFloat("movspeed");
        this.policeRange= unit.GetFloat("polrange");
        this.citywallAttack= unit.GetFloat("citattack");
     
        // Read from the outer object and not from the unit entry, unlike the fields around them.
        this.correction= param.GetFloat("corr");
        this.armyCount= unit.GetInt("count");
        this.idleSpace= param.GetInt("surcount");

        // Always created, so RequireBuildings is empty rather than null when 'reqbui' is absent.
        requireBuildings = new List<BuildingPrototype>();
        UJArray bArr = unit.GetUJArray("reqbui");
        if (bArr != null) {
            int size = bArr.Size();
            for (int i = 0; i < size; i++) {
                UJObject obj = bArr.GetUJObject(i);
                // Only Id, Name and Level are set, from 'rpid', 'rpname' and 'rpl'; any other
                // BuildingPrototype members keep whatever its constructor leaves.
                BuildingPrototype bp = new BuildingPrototype();
                bp.Id = obj.GetInt("rpid");
                bp.Name = obj.GetUtfString("rpname");
                bp.Level = obj.GetInt("rpl");
                requireBuildings.Add(bp);
            }
        }
    }

    public int ArmyCount { get { return armyCount; } }
    public int ArmyLevel { get { return armyLevel; } }
    public int ArmyType { get { return armyType; } }
    public float AttackRange { get { return attackRange; } }
    public float CitywallAttack { get { return citywallAttack; } }
    public float Correction { get { return correction; } }
    public int CostFood { get { return costFood; } }
    public int CostGold { get { return costGold; } }
    public int CostIron { get { return costIron; } }
    public int CostPopulation { get { return costPopulation; } }
    public int CostStone { get { return costStone; } }
    public int CostWood { get { return costWood; } }
    public float Defence { get { return defence; } }
    public string Description { get { return description; } }
    public long DisciplineTime { get { return disciplineTime; } }
    public int Id { get { return id; } }
    public int IdleSpace { get { return idleSpace; } }
    public int Life { get { return life; } }
    public float MaxAttack { get { return maxAttack; } }
    public float MinAttack { get { return minAttack; } }
    public float MoveSpeed { get { return moveSpeed; } }
    public string Name { get { return name; } }
    public float PoliceRange { get { return policeRange; } }
    public int Racial { get { return racial; } }
    public List<BuildingPrototype> RequireBuildings { get { return requireBuildings; } }
    

}
