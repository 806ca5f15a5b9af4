/*
 * Read-only record of one lord found by a map search: its id, city id, name and avatar number,
 * filled from the keys "id", "cid", "name" and "avata" by LoadFromUJObject.
 */
using SelveLix.Data;

public class MapSearchLordData
{
	private long id;
	private long cityId;
	private string name;
	private int avata;

	public MapSearchLordData ()
	{
	}
	
	public void LoadFromUJObject (UJObject param)
	{
		id = param.GetLong ("id");
		cityId = param.GetLong ("cid");
		name = param.GetUtfString ("name");
		avata = param.GetInt ("avata");
	}

	public int Avata {
		get {
			return avata;
		}
	}

	public long Id {
		get {
			return this.id;
		}
	}

	public string Name {
		get {
			return this.name;
		}
	}

	public long CityId {
		get {
			return this.cityId;
		}
	}
}
