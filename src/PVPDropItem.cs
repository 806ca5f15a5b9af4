/*
 * Holds one PVP drop item read from a UJObject. Its disappear time is widened from long to double,
 * and its transform is built from the same object.
 */
using System;
using SelveLix.Data;

public class PVPDropItem
{
	public int id;
	public int type;
	public int state;
	public double disapTime;
	public NetTransform trans;
	public void LoadFromUJObject(UJObject param)
	{
		this.id = param.GetInt("id");
		this.type = param.GetInt("tempid");
		this.state = param.GetInt("objsta");
		this.disapTime = Convert.ToDouble(param.GetLong("disatim"));
		this.trans = NetTransform.FromUJObject(param);
	}
}
