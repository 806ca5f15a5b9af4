/*
 * Plain holder for a building template's id, name and level; ArmyInfo fills one per required
 * building when it parses an army template's requirements.
 */
using SelveLix.Data;

public class BuildingPrototype
{
    private int id;
    private string name;
    private int level;

    public BuildingPrototype()
    {
    }

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public int Level
    {
        get { return this.level; }
        set { this.level = value; }
    }
}
