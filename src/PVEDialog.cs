/*
 * One scripted dialog line, looked up by id through PVEBattle.GetDialogById: speaker icon and
 * name, alignment, text, and yes and no labels, each paired with an action id kept as a string.
 */
using System;
using SelveLix.Data;
using UnityEngine;

[Serializable]
public class PVEDialog
{	
	public int id;
	public int icon;
	public string genName;
	public int align;
	public string text;
	public string yes;
	public string yesActId;
	public string no;
	public string noActId;

	public PVEDialog ()
	{
	}
	
	
	public void LoadFromUJObject (UJObject param)
	{
		id = param.GetInt ("id");
		icon = param.GetInt ("icon");
		genName = param.GetUtfString ("name");
		align = param.GetInt ("align");
		text = param.GetUtfString ("text");
		yes = param.GetUtfString ("yes");
		yesActId = param.GetUtfString ("yesaid");
		no = param.GetUtfString ("no");
		noActId = param.GetUtfString ("noaid");
	}
}
