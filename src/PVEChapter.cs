/*
 * Holds one PVE chapter's id, two text fields and a state read from a UJObject. ST_LOCK, ST_OPEN
 * and ST_ACTIVE name the state values 1 to 3.
 */
using SelveLix.Data;
using SelveLix;

public class PVEChapter
{
	public int id;
	public string name;
	public string title;
	public static int ST_LOCK = 1;
	public static int ST_OPEN = 2;
	public static int ST_ACTIVE = 3;
	public int state;
	public void LoadFromUJObject(UJObject param)
	{
		this.id = param.GetInt("chaid");
		this.name = param.GetUtfString("chanum");
		this.title = param.GetUtfString("chaname");
		this.state = param.GetInt("state");
	}
}
