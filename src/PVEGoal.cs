/*
 * One battle goal with id, type, description text and state, looked up by PVEBattle.GetGoalById.
 * The constant sets CUR/SUCC/FAIL and ST_TODO/ST_DONE share the values 1 and 2.
 */
using System;
using SelveLix.Data;

[Serializable]
public class PVEGoal
{
	public static readonly int CUR = 1;
	public static readonly int SUCC = 2;
	public static readonly int FAIL = 3;
	public static readonly int ST_TODO = 1;
	public static readonly int ST_DONE = 2;
	public int id;
	public int type;
	public string text;
	public int state;

	public PVEGoal ()
	{
	}

	public void LoadFromUJObject (UJObject param)
	{
		id = param.GetInt ("id");
		type = param.GetInt ("type");
		text = param.GetUtfString ("description");
		state = param.GetInt ("state");
	}
}
