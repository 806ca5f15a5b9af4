/*
 * Holds one page of received mail parsed from a server object: page counters, an unread count and
 * an array of MailReadData, each filled by its own LoadFromUJObject. The array is created only in
 * LoadFromUJObject, so that call must come before any accessor.
 */
using System;
using SelveLix.Data;

public class MailReceiveBoxData
{
	private int pageNum;
	private int currentPage;
	private int unreadMailNum;
	private MailReadData[] mails;

	public MailReceiveBoxData ()
	{

	}
	
	public void LoadFromUJObject (UJObject param)
	{
		pageNum = param.GetInt ("sum");
		unreadMailNum = param.GetInt ("unrea");
		currentPage = param.GetInt ("page");
		UJArray arr = param.GetUJArray ("data");
		mails = new MailReadData[arr.Size ()];
		for (int i = 0; i < mails.Length; i++) {
			mails[i] = new MailReadData ();
			mails[i].LoadFromUJObject (arr.GetUJObject (i));
		}
	}

	public MailReadData GetSingleMail (int index)
	{
		// Equivalent to index >= mails.Length: with 3 mails, index 3 gives 3+1-3 = 1 > 0 and
		// throws, while index 2 gives 0 and passes.
		if (index < 0 || index + 1 - mails.Length > 0) {
			throw new ArgumentOutOfRangeException ("GetSingleMail no index with " + index);
		}
		return mails[index];
	}

	public bool HasMails ()
	{
		return mails.Length > 0;
	}

	public MailReadData[] Mails {
		get{ return mails; }
	}

	public int GetMailLength ()
	{
		return mails.Length;
	}

	public int PageNum {
		get{ return pageNum; }
	}

	public int UnreadMailNum {
		get{ return unreadMailNum; }
	}

	public int CurrentPage {
		get{ return currentPage; }
	}
}
