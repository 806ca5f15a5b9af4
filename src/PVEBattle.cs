/*
 * Holds one PVE battle parsed from a server object: players with their armies, extra armies kept
 * apart, AI policies, dialogs, extra rewards, goals and medal data. LoadFromUJObject builds these
 * lists, ToUJObject writes the players back, and the lookup methods scan a list and return the
 * first match or null. Attack computes damage between two armies from their boosted stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelveLix.Data;
using UnityEngine;

[Serializable]
public class PVEBattle
{
	public long battleId;
	
	public int bmode;
	public string dbid;
	public int sceneId;
	/// <summary>
	/// Defaults to 300 seconds and is replaced by "dtime" on load.
	/// </summary>
	public float maxElapsed = 5 * 60f;
	public int state;
	public int mapIndex;
	public int chapter;
	public bool playerPass;
	public List<PVEPlayer> playerList;
	public List<PVEArmy> armyList;
	public List<PVEArmy> extraArmyList;
	public List<PVEAIPolicy> policieList;
	//Plot
	public List<PVEDialog> dialogList;
	public List<PVEExtraReward> extraRewardList;
	public List<PVEGoal> goalList;
	public List<long> rewardIdList;
	public int militaryMedal;
	public UJArray medalArray;
	public UJArray actGroup;

	public PVEBattle ()
	{
	}
	
	public void AddMedal (long key, int medalCount)
	{
		if (medalArray == null) {
			medalArray = UJArray.NewInstance ();
		}
		UJObject obj = UJObject.NewInstance ();
		obj.PutInt (key.ToString (), medalCount);
		medalArray.AddUJObject (obj);
	}
	
	public void LoadFromUJObject (UJObject param)
	{
		playerList = new List<PVEPlayer> ();
		armyList = new List<PVEArmy> ();
		policieList = new List<PVEAIPolicy> ();
		// extraArmyList must exist before players load, because PVEPlayer.LoadFromUJObject adds
		// extra armies straight into it.
		extraArmyList = new List<PVEArmy> ();
		rewardIdList = new List<long> ();
		
		battleId = param.GetLong ("bid");

		bmode = param.GetInt ("bmode");
		dbid = param.GetUtfString ("dbid");
		sceneId = param.GetInt ("sceid");
		maxElapsed = param.GetInt ("dtime");
		mapIndex = param.GetInt ("sections");
		chapter = param.GetInt ("chapter");

		Debug.Log (battleId + "," + bmode + "," + dbid + "," + sceneId + "," + maxElapsed + "," + mapIndex + "," + chapter + "battleId + + bmode +  + dbid +  + sceneId +  + maxElapsed +  + mapIndex +  + chapter");
		
		//load army
		UJArray arr = param.GetUJArray ("batarr");
		int cnt = arr.Size ();
		for (int i = 0; i < cnt; i++) {
			UJObject o = arr.GetUJObject (i);
			PVEPlayer player = new PVEPlayer ();
			player.LoadFromUJObject (this, o);
			
			playerList.Add (player);
			// armyList receives only each player's non-extra armies, in player order.
			armyList.AddRange (player.armyList);
		}
		actGroup = param.GetUJArray ("lvacts");
		
		//load AI policy
		policieList = new List<PVEAIPolicy> ();
		arr = param.GetUJArray ("policy");
		// The policy, dialog, reward and task arrays are optional; when one is absent its list
		// stays empty.
		if (arr != null) {
			cnt = arr.Size ();
			for (int i = 0; i < cnt; i++) {
				UJObject o = arr.GetUJObject (i);
				PVEAIPolicy aiPolicy = new PVEAIPolicy ();
				aiPolicy.LoadFromUJObject (o);
				policieList.Add (aiPolicy);
			}
		}
		
		//dialog
		dialogList = new List<PVEDialog> ();
		arr = param.GetUJArray ("dialog");
		if (arr != null) {
			cnt = arr.Size ();
			for (int i = 0; i < cnt; i++) {
				UJObject o = arr.GetUJObject (i);
				PVEDialog dialog = new PVEDialog ();
				dialog.LoadFromUJObject (o);
				dialogList.Add (dialog);
			}
		}
		
		//extra rewards
		extraRewardList = new List<PVEExtraReward> ();
		arr = param.GetUJArray ("reward");
		if (arr != null) {
			cnt = arr.Size ();
			for (int i = 0; i < cnt; i++) {
				UJObject o = arr.GetUJObject (i);
				PVEExtraReward extraReward = new PVEExtraReward ();
				extraReward.LoadFromUJObject (o);
				extraRewardList.Add (extraReward);
			}
		}
		
		//winning goals
		goalList = new List<PVEGoal> ();
		arr = param.GetUJArray ("task");
		if (arr != null) {
			cnt = arr.Size ();
			for (int i = 0; i < cnt; i++) {
				UJObject o = arr.GetUJObject (i);
				PVEGoal goal = new PVEGoal ();
				goal.LoadFromUJObject (o);
				goalList.Add (goal);
			}
		}
	}

	
	public UJObject ToUJObject ()
	{		
		UJObject o = UJObject.NewInstance ();
		UJArray arr = UJArray.NewInstance ();

		// Each player object carries its uid, type and non-extra armies; extraArmyList is not
		// written.
		foreach (PVEPlayer player in playerList) {
			arr.AddUJObject (player.ToUJObject ());					
		}
		
		o.PutLong ("bid", battleId);
		o.PutUJArray ("data", arr);
		return o;
	}

	public PVEArmy GetExtraArmyById (long id)
	{
		// Matches on caid, while GetArmyById matches on id.
		foreach (PVEArmy army in extraArmyList) {
			if (army.caid == id) {
				return army;
			}
		}

		return null;
	}
	
	public PVEPlayer Offense {
		get { return GetPlayerByExpType(PVEPlayer.OFFENSE); }
	}
	
	public PVEPlayer Defense {
		get	{ return GetPlayerByExpType(PVEPlayer.DEFENSE);	}
	}

	/// <summary>
	/// Self picks the first player whose type equals CAMP_PLAYER (1), while Offense and Defense
	/// match expType.
	/// </summary>
	public PVEPlayer Self {
		get{ return GetPlayerByType(PVEArmy.CAMP_PLAYER); }
	}	

	public List<PVEArmy> ArmyList {
		get{ return armyList; }
	}
	
	public int Attack (PVEArmy killer, PVEArmy enemy)
	{	
		float attno = 0;
		// attackRestrict holds "prototypeId-percent" pairs separated by commas. The first pair
		// naming the enemy's prototype sets a bonus of that percent of the killer's base
		// minAttack, and pairs without '-' are skipped. Convert.ToInt32 throws on a non-numeric
		// part.
		if (killer.attackRestrict != null) {
			string[] arr = killer.attackRestrict.Split (new char[]{','});
			foreach (string s in arr) {
				string[] className = s.Split (new char[]{'-'});
				if (className.Length > 1) {
					int id = Convert.ToInt32 (className [0]);
					int att = Convert.ToInt32 (className [1]);
					if (id == enemy.prototypeId) {
						attno = killer.minAttack * (att / 100f);
						Debug.Log (killer.name + "//" + enemy.name + "//" + attno + "/" + s);
						break;
					
					}
				}
			}
		}
		
		// For prototype 10 the unit count does not multiply the damage.
		int num = killer.count;
		if (killer.prototypeId == 10) {
			num = 1;
		}
		float p = killer.Attack + attno;
		float q = enemy.Defence;

		// Prototype 10 on both sides divides defence by 10, prototype 10 on neither side divides
		// attack by 3, and a mixed pair uses the values unchanged. Example with neither side 10:
		// Attack 90 plus a 50% bonus of 45 gives 135, divided by 3 that is 45, and against Defence
		// 20 with count 12 this gives 45/20*12 = 27.
		if (killer.prototypeId == 10 && enemy.prototypeId == 10) {
			q = Mathf.Max (1, q / 10);
		} else if (killer.prototypeId != 10 && enemy.prototypeId != 10) {
			p = Mathf.Max (1, p / 3);
		}
		int ret = Mathf.RoundToInt (p / q * num);
		
		// Damage is at least 1 even when the ratio rounds to 0.
		ret = Mathf.Max (1, ret);
		return ret;
	}

	public PVEArmy GetArmyById (long id)
	{
		foreach (PVEArmy army in armyList) {
			if (army.id == id) {
				return army;
			}
		}
		return null;
	}

	private PVEPlayer GetPlayerByExpType (int type)
	{
		foreach (PVEPlayer player in playerList) {
			if (player.expType == type) {
				return player;
			}
		}
		return null;
	}

	public PVEPlayer GetPlayerByType (int camp)
	{
		foreach (PVEPlayer player in playerList) {
			if (player.type == camp) {
				return player;
			}
		}
		return null;
	}

	public PVEPlayer GetPlayerById (long id)
	{
		foreach (PVEPlayer player in playerList) {
			if (player.id == id) {
				return player;
			}
		}
		return null;
	}

	public PVEPlayer GetBattlePlayerByGeneralId (long id)
	{
		List<PVEPlayer> playerList = this.playerList;
		foreach (PVEPlayer playerModel in playerList) {
			// Players without a general are skipped.
			if (playerModel.general != null && playerModel.general.AttData.Id == id) {
				return playerModel;
			}
		}
		return null;
	}

	public PVEAIPolicy GetPolicyById (int id)
	{
		foreach (PVEAIPolicy policy in policieList) {
			if (policy.id == id) {
				return policy;
			}
		}
		return null;
	}

	public PVEDialog GetDialogById (int id)
	{
		foreach (PVEDialog dialog in dialogList) {
			if (dialog.id == id) {
				return dialog;
			}
		}
		return null;
	}

	public PVEGoal GetGoalById (int id)
	{
		foreach (PVEGoal goal in goalList) {
			if (goal.id == id) {
				return goal;
			}
		}
		return null;
	}

	public PVEExtraReward GetExtraRewardById (int id)
	{
		foreach (PVEExtraReward extraReward in extraRewardList) {
			if (extraReward.id == id) {
				return extraReward;
			}
		}
		return null;
	}
	
	public int GetMedalType (int medals)
	{
		// Bands: up to 20 gives 1, 21 to 100 gives 2, 101 to 200 gives 3, and above 200 gives 4.
		// Zero and negative counts fall in band 1.
		int medalType = 0;
		if (medals <= 20) {
			medalType = 1;
		} else if (medals <= 100) {
			medalType = 2;
		} else if (medals <= 200) {
			medalType = 3;
		} else {
			medalType = 4;
		}	
		return medalType;
	}	
}
