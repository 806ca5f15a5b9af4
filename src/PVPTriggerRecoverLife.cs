/*
 * Holds a PVP life-recovery trigger read from a UJObject, with a count and a recovery ratio. It
 * logs the parsed values.
 */
using SelveLix.Data;

public class PVPTriggerRecoverLife
{
	public int id;
	public long aid;
	public int count;
	public float recoverPer;
	public void LoadFromUJObject(UJObject param)
	{
		id = param.GetInt("id");
		aid = param.GetLong("aid");
		count = param.GetInt("count");
		recoverPer = param.GetFloat("reshea");
		Debug.Log("//rec life///" + id + "/" + count + "/" + recoverPer);
	}
}
