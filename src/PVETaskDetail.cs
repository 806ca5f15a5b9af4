/*
 * Holds one PVE task read from a UJObject. LoadFromUJObject does not fill rewardMap.
 */
using System.Collections.Generic;

public class PVETaskDetail
{
	public long id;
	public string name;
	public string desc;
	public int requireLevel;
	public string goal;
	public bool enable;
	public Dictionary<int, int> rewardMap;
	public void LoadFromUJObject(SelveLix.Data.UJObject param)
	{
		this.id = param.GetInt("id");
		this.name = param.GetUtfString("name");
		this.desc = param.GetUtfString("pro");
		this.requireLevel = param.GetInt("level");
		this.goal = param.GetUtfString("tar");
		int locked = param.GetInt("ena");
		// The task is enabled only when "ena" equals PVEGate.OPEN (2) or PVEGate.OCCUPIED (1).
		// PVEGate.LOCK (3) and any other value disable it.
		this.enable = (locked == PVEGate.OPEN || locked == PVEGate.OCCUPIED) ? true : false;
	}
}
