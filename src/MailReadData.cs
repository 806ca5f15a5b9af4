/*
 * Holds one row of a mail list, read from a server object by LoadFromUJObject. The constants give
 * the expected values of the type, attachment, new-state and read-state fields.
 */
using SelveLix.Data;
using UnityEngine;

/// <summary>
/// 邮件列表Item数据
/// </summary>
public class MailReadData
{
	private long id;//'邮件id '
	private string fromCityName;//'发送者的用户名称 '
	
	public const int MAI_TY_ALL = 0;//所有邮件
	public const int MAI_TY_SYSTEM = 1;//系统邮件 
	public const int MAI_TY_ORDINARY = 2;//玩家信件 
	public const int MAI_TY_REPLY = 3;//响应信件 
	public const int MAI_TY_ANNOUNCENMENT = 4;//联盟公告 
	private int mailSendType;
	
	public const int NO_EFFECT = 0;//无附件 
	public const int HAS_EFFECT = 1;// 存在附件 
	private int attachment;
	
	private string title;//'邮件标题 '
	
	public const int MAI_ST_NEW = 1;//新信件
	public const int MAI_ST_OLD = 2;//旧信件
	private int newMailState;
	
	public const int UNREAD_MAIL_ST = 1;//未读 
	public const int READ_MAIL_ST = 2;//已读 
	private int readMailState;
	
	private long createTime;//创建时间 

	public MailReadData ()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		id = param.GetLong("id");
		Debug.Log("mail list mial id : " + id);
		// The sender name is read from "frocit", the key MailContentData uses for the sender's
		// city id; MailContentData takes its sender name from "fronam".
		fromCityName = param.GetUtfString("frocit");
		mailSendType = param.GetInt("type");
		// attachment is expected to be NO_EFFECT or HAS_EFFECT; nothing here checks it.
		attachment = param.GetInt("attachment");
		title = param.GetUtfString("emasub");
		newMailState = param.GetInt("newsta");
		readMailState = param.GetInt("reasta");
		createTime = param.GetLong("cretim");
	}

	public long CreateTime {
		get {
			return createTime;
		}
		set {
			createTime = value;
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
	
	public int NewMailState {
		get {
			return newMailState;
		}
		set {
			newMailState = value;
		}
	}

	public int ReadMailState {
		get {
			return readMailState;
		}
		set {
			readMailState = value;
		}
	}

	public string Title {
		get {
			return title;
		}
		set {
			title = value;
		}
	}

	//邮件类型
	public int MailSendType {
		get {
			return mailSendType;
		}
	}

	/// <summary>
	/// Like MailSendType, Attachment has no setter, so only LoadFromUJObject changes it; compare it
	/// with HAS_EFFECT to test for attachments.
	/// </summary>
	public int Attachment {
		get {
			return attachment;
		}
	}
}
