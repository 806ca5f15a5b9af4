/*
 * One side of a PVE battle: identity, avatar, level, wall level, an optional GeneralInfo and the
 * armies it commands. LoadFromUJObject needs the owning PVEBattle because armies flagged Extra are
 * handed to battle.extraArmyList instead of this player's list.
 */
using System;
using System.Collections.Generic;
using SelveLix.Data;
using UnityEngine;

[Serializable]
public class PVEPlayer
{
	public static int OFFENSE = 1;
	public static int DEFENSE = 2;
	public long id;
	public string name;
	public int avatar;
	public int expType;
	public int level;
	public int type;
	public List<PVEArmy> armyList;
	public int wallLevel;
	public GeneralInfo general;

	public PVEPlayer ()
	{
	}
	
	/// <summary>
	/// Self compares type, not expType, against CAMP_PLAYER.
	/// </summary>
	public bool Self {
		get{ return type == PVEArmy.CAMP_PLAYER; }
	}
		
	public bool IsOffense ()
	{
		return expType == OFFENSE;
	}
		
	public void LoadFromUJObject (PVEBattle battle, UJObject param)
	{
		id = param.GetLong ("uid");
		name = param.GetUtfString ("name");
		avatar = param.GetInt ("avatar");
		wallLevel = param.GetInt ("walllv");
		expType = param.GetInt ("battype");
		type = param.GetInt ("type");
		level = param.GetInt("level");
		//general info
		UJObject genObj=param.GetUJObject("gen");
		// general is created only when "gen" is present; otherwise it stays null on a new player,
		// and GetBattlePlayerByGeneralId skips such players.
		if(genObj!=null){			
			general=new GeneralInfo();
			general.LoadFromUJObject(genObj);
		}
		
		armyList = new List<PVEArmy> ();
		
		UJArray arr = param.GetUJArray ("army");
		for (int i = 0, cnt = arr.Size (); i < cnt; i++) {
			UJObject o = arr.GetUJObject (i);
			PVEArmy army = new PVEArmy ();
			army.LoadFromUJObject (o);
			if (army.Extra) {
				battle.extraArmyList.Add (army);
			} else {
				// Only armies kept in this list get owner set; extra armies are left without an
				// owner.
				army.owner = this;
				armyList.Add (army);
			}
		}
	}
	
	public UJObject ToUJObject ()
	{
		// Writes only uid, type and the army summaries.
		UJObject o = UJObject.NewInstance ();
		o.PutLong ("uid", id);
		o.PutInt ("type", type);
		UJArray arr = UJArray.NewInstance ();
		
		foreach (PVEArmy army in armyList) {
			arr.AddUJObject (army.ToUJObject ());
		}
		
		o.PutUJArray ("army", arr);
		return o;
	}
	
	public PVEArmy GetArmyByPrototypeId (int id)
	{
		foreach (PVEArmy army in armyList) {
			if (army.prototypeId == id)
				return army;
		}
		return null;
	}
}
