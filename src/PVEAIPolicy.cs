/*
 * One AI behaviour record, looked up by id through PVEBattle.GetPolicyById: movement type, camp,
 * patrol and escape paths, and ranges for inspecting, following and attacking. Point lists are
 * parsed only when they apply, while the scalars are read unconditionally.
 */
using System;
using System.Collections.Generic;
using SelveLix.Data;
using UnityEngine;

[Serializable]
public class PVEAIPolicy
{
	public static readonly int Stand = 1;//站立
	public static readonly int Idle = 2;//静止巡逻
	public static readonly int CyclePatrol = 3;//循环巡逻
	public static readonly int PathPatrol = 4;//逆向循环
	public int id;
	public int walkType;
	public int camp;
	
	public List<Vector3> patrolPoints;
	
	public int inspectRange;
	public int escapeHealth;
	
	public string hateRelName;
	public List<Vector3> escapePoints;
	public string priorityTargetName;
	public float followRange;
	public float maxFollowRange;
	
	public float maxAttackRange;
	public string followTargetName;
	public int hateGroup;
	
	public PVEAIPolicy ()
	{
	}

	public void LoadFromUJObject (UJObject param)
	{
		id = param.GetInt ("id");
		walkType = param.GetInt ("walktype");
		//patrolpos ("123,343;222,333")
		if (walkType == CyclePatrol || walkType == PathPatrol) {
			// This branch runs only for walk types 3 and 4; for any other type patrolPoints is not
			// assigned and stays null on a new instance. For "123,343;222,333", "123,343" and
			// "222,333" each go to Util.ParsePoint.
			patrolPoints = new List<Vector3> ();
			string str = param.GetUtfString ("patrolpos");		
			string[] arr = str.Split (new char[]{';'});
			foreach (string s in arr) {
				// Blank segments, such as the one after a trailing ';', are skipped; the second
				// split on ';' leaves the segment whole, so pos[0] is the entire segment.
				if (s.Trim ().Length > 0) {
					string[] pos = s.Split (new char[]{';'});
					patrolPoints.Add (Util.ParsePoint (pos [0]));
				}
			}
		}
		
		escapeHealth = param.GetInt ("escapelife");
		// Escape points are read only when escapelife is positive; at 0 or below, escapePoints is
		// not assigned.
		if (escapeHealth > 0) {
			escapePoints = new List<Vector3> ();
			string str = param.GetUtfString ("escapepos");
			string[] arr = str.Split (new char[]{';'});
			foreach (string s in arr) {
				if (s.Trim ().Length > 0) {
					string[] pos = s.Split (new char[]{';'});
					escapePoints.Add (Util.ParsePoint (pos [0]));
				}
			}
		}
		
		priorityTargetName = param.GetUtfString ("priotarget");	
		followRange = param.GetInt ("priorange");
		maxFollowRange = param.GetInt ("maxpriorange");
		followTargetName = param.GetUtfString ("followtarget");
		camp = param.GetInt ("camp");
		inspectRange = param.GetInt ("policerange");
		hateRelName = param.GetUtfString ("haterela");
		maxAttackRange = param.GetInt ("maxattrange");
		hateGroup = param.GetInt ("hategroup");
	}
}
