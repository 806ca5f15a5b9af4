/*
 * Models one army unit in a PVE battle: identity and camp fields, base combat stats from the
 * server, a battle state, and runtime boosts from GeneralReact entries and a DropItem. Each read
 * of Attack, Defence or MoveSpeed combines the base stats with the boosts that are currently
 * available, while LoadFromUJObject and Update set only the base fields. ToUJObject sends back a
 * short summary and needs owner to be set.
 */
using System;
using System.Collections.Generic;
using SelveLix.Data;
using UnityEngine;

[Serializable]
public class PVEArmy
{
	public static int IDLE = 1;//闲置
	public static int RUN = 2;//正常奔跑
	public static int STOP = 3;//终止状态
	public static int DEAD = 4;//死亡状态
	public static int TP_ARMY = 7;//部队或资源
	public static int TP_GENERAL = 8;
	public static int TP_CITYWALL = 12;
	public static int CAMP_PLAYER = 1;
	public static int CAMP_NPC = 2;
	public static int CAMP_FRIENDLY = 3;
	public static int ARMY_GENERAL = 13;
	public static int ARMY_GENERAL_CAR_2 = 9;
	public static int ARMY_HORSE_TRANSPORT = 11;
	public static int ARMY_HERO_DIVINER = 12;
	public long id;
	public long caid;
	public int count;
	public int prototypeId;
	public string name;
	public int type;
	public int camp;
	public int expType;
	public int control;
	public int extra;
	public long ownerId;

	/// <summary>
	/// Filled by ApplyGR; the stat properties count only entries whose Avaliable is true.
	/// </summary>
	public List<GeneralReact> grList=new List<GeneralReact>();

	public int policyId;
	public int battleState = IDLE;
	public int life;
	public float minAttack;
	public float maxAttack;
	public float correct;
	public float defence;
	public float citywallAttack;
	public float attackRange;
	public float attackBlindRange;
	public float attackDuration;
	public float moveSpeed;
	public float policeRange;
	public string attackRestrict;
	public int force;
	public int model;
	public int level;
	public NetTransform netTrans;

	public PVEPlayer owner;
	public GeneralReact generalReact;
	public DropItem dropItem;

	public PVEArmy ()
	{
	}
	
	public bool IsDead {
		get{ return battleState == DEAD; }
	}

	/// <summary>
	/// Control and Extra are true only for the value 1; any other number is false.
	/// </summary>
	public bool Control {
		get{ return control == 1; }
	}
	
	public bool Extra {
		get{ return extra == 1; }
	}
	
	public void ApplyGR (GeneralReact react)
	{
		// The new entry goes in first, so if it is already unavailable the sweep below removes it
		// at once. Walking from the end lets RemoveAt run without skipping the element that shifts
		// into the freed slot.
		grList.Add (react);
	
		int i=grList.Count;
		while((--i)>=0){
			if(!grList[i].Avaliable){
				grList.RemoveAt(i);
			}
		}
	}

	public int Attack {
		get {
			// Each available boost adds a share of the base minAttack, without compounding:
			// minAttack 100 with attackPer 0.1 and 0.2 gives 100 + 10 + 20 = 130.
			float att=minAttack;
			foreach (GeneralReact gr in grList) {
				if (gr != null && gr.Avaliable) {
					att+=minAttack*gr.attackPer;
				}
			}
			return Mathf.RoundToInt (att);
		}
	}

	public int Defence {
		get {
			float d=defence;
			foreach (GeneralReact gr in grList) {
				if (gr != null && gr.Avaliable) {
					d+=defence*gr.defencePer;
				}
			}
			// A PowerDefenseItem scales the already boosted value: defence 50 with defencePer 0.2
			// gives 60, then defensePer 0.5 gives 60 + 30 = 90.
			if(dropItem!=null && dropItem is PowerDefenseItem){
				PowerDefenseItem di=(PowerDefenseItem)dropItem;
				if(di.Avaliable){					
					d+=d*di.defensePer;
				}
			}
			return Mathf.RoundToInt (d);
		}
	}

	public float MoveSpeed {
		get {
			float ret = moveSpeed;
			// generalReact and each available grList entry add a share of the base moveSpeed, and
			// the sum is left unrounded, unlike Attack and Defence.
			if (generalReact != null && generalReact.Avaliable) {
				ret += moveSpeed * generalReact.moveSpeedPer;
			}
			foreach (GeneralReact gr in grList) {
				if (gr != null && gr.Avaliable) {
					ret += moveSpeed * gr.moveSpeedPer;
				}
			}
			return ret;
		}
	}
	
	public void LoadFromUJObject (UJObject param)
	{
			
		id = param.GetLong ("aid");
		caid = param.GetLong ("caid");
		prototypeId = param.GetInt ("proid");
		type = param.GetInt ("type");
		camp = param.GetInt ("camp");
		expType = param.GetInt ("battype");
		count = param.GetInt ("count");
		name = param.GetUtfString ("name");
		control = param.GetInt ("control");
		extra = param.GetInt ("extra");		
		ownerId = param.GetLong ("ownerid");	
		
		policyId = param.GetInt ("aiid");
		life = param.GetInt ("life");
		defence = param.GetFloat ("defen");
		minAttack = param.GetFloat ("attack");
		maxAttack = param.GetFloat ("maxAttack");
		citywallAttack = param.GetFloat ("citatt");
		attackRange = param.GetFloat ("attrange");
		attackBlindRange = param.GetFloat ("attblind");
		attackDuration = param.GetFloat ("attspeed");
		moveSpeed = param.GetFloat ("movspeed");
		policeRange = param.GetFloat ("polrange");
		force = param.GetInt ("force");
		correct = param.GetFloat ("corr");
		attackRestrict = param.GetUtfString ("dambonus");
		
		model = param.GetInt ("model");
		level=param.GetInt("level");
		netTrans = NetTransform.FromUJObject (param.GetUJObject ("transform"));

	}

	/////防止丢失引用
	public void Update (PVEArmy army)
	{	
		// Copies the loaded fields from another army into this instance; owner, grList,
		// generalReact, dropItem and battleState are not copied and keep their current values.
		id = army.id;
		caid = army.caid;
		prototypeId = army.prototypeId;
		type = army.type;
		camp = army.camp;
		expType = army.expType;
		count = army.count;
		name = army.name;
		control = army.control;
		extra = army.extra;		
		ownerId = army.ownerId;	
		
		policyId = army.policyId;
		life = army.life;
		defence = army.defence;
		minAttack = army.minAttack;
		maxAttack = army.maxAttack;
		citywallAttack = army.citywallAttack;
		attackRange = army.attackRange;
		attackBlindRange = army.attackBlindRange;		
		attackDuration = army.attackDuration;		
		moveSpeed = army.moveSpeed;
		policeRange = army.policeRange;
		correct = army.correct;
		attackRestrict = army.attackRestrict;
	
		netTrans = army.netTrans;		
		force = army.force;	
		model=army.model;
		level=army.level;	
	}
	
	public UJObject ToUJObject ()
	{
		UJObject o = UJObject.NewInstance ();
		o.PutLong ("caid", caid);
		o.PutInt ("type", type);
		o.PutInt ("camp", camp);
		o.PutInt ("count", count);
		// Reads owner.name, so owner must be non-null; PVEPlayer.LoadFromUJObject sets it only for
		// non-extra armies.
		Debug.Log ("///" + owner.name + "/" + caid + "/" + type + "/" + count);
		return o;
	}
}
