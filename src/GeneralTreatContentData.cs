/*
 * Parses a server reply about generals needing treatment into either a list of GeneralTreatData
 * entries or a prompt message. On a fresh instance LoadFromUJObject fills exactly one of the two
 * and leaves the other null.
 */
using System.Collections.Generic;
using SelveLix.Data;
using UnityEngine;
/// <summary>
/// 武将治疗内容
/// </summary>
public class GeneralTreatContentData
{
	private List<GeneralTreatData> treatList;
	
	//没有武将需要治疗时，服务器会返回提示信息
	private string promptMsg;
	
	public GeneralTreatContentData ()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		UJArray genArr = param.GetUJArray("gen");
		
		if(genArr == null)
		{
			promptMsg = param.GetUtfString("msg");
			Debug.Log("promptMsg : " + promptMsg);
		}
		else
		{
			treatList = new List<GeneralTreatData>();
			
			// Each element is parsed in array order, so TreatList keeps the order the server sent.
			for(int i = 0; i < genArr.Size(); i++)
			{
				GeneralTreatData data = new GeneralTreatData();
				data.LoadFromUJObject(genArr.GetUJObject(i));
				treatList.Add(data);
			}
		}
	}

	public string PromptMsg
	{
		get
		{
			return promptMsg;
		}
	}

	public List<GeneralTreatData> TreatList
	{
		get
		{
			return treatList;
		}
	}
}
