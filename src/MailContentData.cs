/*
 * Parses one opened mail from a server reply. The outer object holds the mail type and unread
 * count, and the nested "data" object holds the mail itself. For invite mails, LoadFromUJObject
 * also splits the parameter string into a league id and a pass flag. Any attached items become
 * LotteryItemInfo entries, read through ListEquipment.
 */
using System;
using System.Collections.Generic;
using SelveLix.Data;
using UnityEngine;
/// <summary>
/// 邮件内容对象
/// </summary>
public class MailContentData
{
	private	int unReadMailNum;// 未读邮件数
	private long id;//'邮件id '
	private string fromCityName;//'发送者的用户名称 '
	private long fromCityId;//'发送者的用户id '
	private string mailTitle;//邮件主题 '
	private string content;//邮件内容 '
	private long createTime;//创建时间 '
	private List<LotteryItemInfo> listEquipment;
	private int mailSendType;
	private int subClass;
	private long leagueId;
	private bool isNeedPass;
	
	/// <summary>
	/// Subclass values; only the invite subclass fills leagueId and isNeedPass.
	/// </summary>
	public const int EMAIL_SUBCLASS_NORMAL = 0;
	public const int EMAIL_SUBCLASS_INVITE = 1;

	public MailContentData ()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		mailSendType = param.GetInt("type");
		unReadMailNum = param.GetInt("unrea");
		
		// The reply must carry a "data" object, since every mail field below is read from it.
		UJObject dataUJObj = param.GetUJObject("data");
		
		id = dataUJObj.GetLong("id");
		Debug.Log("get MailContentData : " + id);
		fromCityName = dataUJObj.GetUtfString("fronam");
		fromCityId = dataUJObj.GetLong("frocit");
		mailTitle = dataUJObj.GetUtfString("emasub");
		content = dataUJObj.GetUtfString("emacon");
		createTime = dataUJObj.GetLong("cretim");
		
		subClass = dataUJObj.GetInt("subclass");
		
		string param3 = dataUJObj.GetUtfString("params");
		//邀请类型数据 
		if(subClass == EMAIL_SUBCLASS_INVITE && !string.IsNullOrEmpty(param3))
		{
			// Parameters take the form "leagueId@flag", e.g. "1024@1" gives leagueId 1024 and
			// isNeedPass true, while "1024@0" gives false. Other subclasses leave both fields at
			// their defaults.
			string[] contentArray = param3.Split(new char[]{'@'}, StringSplitOptions.RemoveEmptyEntries);
			leagueId = long.Parse(contentArray[0]);
			isNeedPass = int.Parse(contentArray[1]) == 1;
		}
		
		UJArray itemsArray = dataUJObj.GetUJArray("items");
		
		// Without an "items" array, listEquipment stays null, which IsEquipmentNullOrEmpty treats
		// the same as an empty list.
		if(itemsArray != null)
		{
			listEquipment = new List<LotteryItemInfo>();
			for(int i = 0; i < itemsArray.Size(); i ++)
			{
				LotteryItemInfo info = new LotteryItemInfo();
				info.LoadFromUJObject(itemsArray.GetUJObject(i));
				listEquipment.Add(info);
			}
		}
	}

	public int UnReadMailNum {
		get {
			return unReadMailNum;
		}
		set {
			unReadMailNum = value;
		}
	}

	public string Content {
		get {
			return content;
		}
		set {
			content = value;
		}
	}

	public long CreateTime {
		get {
			return createTime;
		}
		set {
			createTime = value;
		}
	}

	public long FromCityId {
		get {
			return fromCityId;
		}
		set {
			fromCityId = value;
		}
	}

	public string FromCityName {
		get {
			return fromCityName;
		}
		set {
			fromCityName = value;
		}
	}

	public long Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	public string MailTitle {
		get {
			return mailTitle;
		}
		set {
			mailTitle = value;
		}
	}
	
	public bool IsEquipmentNullOrEmpty()
	{
		if(listEquipment == null)
		{
			return true;
		}
		
		if(listEquipment.Count == 0)
		{
			return true;
		}
		
		return false;
	}
	
    /// <summary>
    /// 邮件附带的装备内容
    /// </summary>
	public List<LotteryItemInfo> ListEquipment
	{
		get
		{
			return listEquipment;
		}
	}

	/// <summary>
	/// mailSendType comes from the outer reply, not from "data".
	/// </summary>
	public int MailSendType {
		get {
			return mailSendType;
		}
	}
	
	public int SubClass {
		get {
			return subClass;
		}
	}

	public bool IsNeedPass {
		get {
			return isNeedPass;
		}
	}
	
	public long LeagueId {
		get {
			return leagueId;
		}
	}
}
