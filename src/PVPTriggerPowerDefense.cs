/*
 * Holds a PVP defense-bonus trigger read from a UJObject, with its duration widened from long to
 * double. It logs the parsed values through Debug.Log.
 */
using System;
using SelveLix.Data;

public class PVPTriggerPowerDefense
{
	public int id;
	public long aid;
	public float defensePer;
	public double effectEndTime;
	public void LoadFromUJObject(UJObject param)
	{
		id = param.GetInt("id");
		aid = param.GetLong("aid");
		defensePer = param.GetFloat("defbon");
		effectEndTime = Convert.ToDouble(param.GetLong("durtim"));
		Debug.Log("//power def///" + id + "/" + defensePer + "/" + effectEndTime);
	}
}
