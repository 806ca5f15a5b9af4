/*
 * Defines drop entries read from server UJObjects. The abstract base reads the shared id, rate,
 * group, transform and timing fields. Each subclass calls it first and then adds its own values,
 * dividing percentage fields by 100.
 */
using UnityEngine;
using SelveLix.Data;

public abstract class DropItem {
	public int id;
	
	public int type;
	
	public int dropRate;
	
	public int groupId;
	
	public NetTransform trans;
	
	public int duration;
	
	public int restTime;
	
	public int delay;

	public int Id {
		get { return id; }
	}
		
	public int DropRate {
		get { return dropRate; }
	}
	
	public virtual void LoadFromUJObject(UJObject param) {
		id = param.GetInt("id");
		type = param.GetInt("tempid");
		dropRate = param.GetInt("chance");
		groupId = param.GetInt("groupid");
		
		trans = NetTransform.FromUJObject(param);
		
		duration = param.GetInt("durtim");
		restTime = param.GetInt("restim");
		
		delay = param.GetInt("delay");
	}
}

public class FallingStoneItem : DropItem {
	
	public float hitRadius;
	
	public float attackPer;
	
	public override void LoadFromUJObject(UJObject param) {
		base.LoadFromUJObject(param);
		hitRadius = param.GetFloat("attrange");
		// A damage of 50 becomes an attackPer of 0.5, the same scale as defensePer and recoverPer.
		attackPer = param.GetFloat("damage") / 100;
	}
}

public class PowerDefenseItem : DropItem {
	
	public float defensePer;
	
	public double effectTime;

	public double effectEndTime;
	
	public override void LoadFromUJObject(UJObject param) {
		base.LoadFromUJObject(param);
		defensePer = param.GetFloat("defbon") / 100;
		// duration is read as a long and converted to double, separately from the durtim value the
		// base stores in duration.
		effectTime = System.Convert.ToDouble(param.GetLong ("duration"));
	}

	public bool Avaliable {
		// True while UserManager.curTime is at or below effectEndTime, which LoadFromUJObject does
		// not set.
		get { return UserManager.curTime <= effectEndTime; }
	}
}

public class RecoverLifeItem : DropItem {

	public float recoverPer; 
	
	public override void LoadFromUJObject(UJObject param) {
		base.LoadFromUJObject(param);
		recoverPer = param.GetFloat("reshea") / 100;
	}
}
