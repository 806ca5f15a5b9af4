/*
 * Parses one league requirement condition, splitting the server's description into display text
 * and a display id.
 */
using System;
using SelveLix.Data;
using UnityEngine;
/// <summary>
/// 申请加入或存在页面中，会用到的条件描述
/// </summary>
public class LeagueRequireConditonData
{
	public const int OPEN = 1;
	public const int LOCK = 2;
    //条件是否开启
	private int state;
    //条件描述
	private string desc;
	private int displayId;
	public LeagueRequireConditonData()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		state = param.GetInt("state");
		desc = param.GetUtfString("desc");
		if(!string.IsNullOrEmpty(desc))
		{
			// The description must hold at least two dash-separated parts, e.g. "abc-3" gives desc
			// "abc" and displayId 3. Empty parts are dropped before indexing, and any part after
			// the second is ignored.
			string[] contentArray = desc.Split(new char[]{'-'}, StringSplitOptions.RemoveEmptyEntries);
			if(contentArray != null)
			{
				Debug.Log("content length :" + contentArray.Length);
			}else
			{
				Debug.Log("content is null");
			}
			
			displayId = int.Parse(contentArray[1]);
			desc = contentArray[0];
		}
	}

	public string Desc
	{
		get
		{
			return desc;
		}
	}
	
	public int State
	{
		get
		{
			return state;
		}
	}
	
	public bool IsOpen()
	{
		return state == OPEN;
	}
	
	public int DisplayId
	{
		get
		{
			return displayId;
		}
	}
}
