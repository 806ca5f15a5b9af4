/*
 * Carries an outgoing mail: target city name, title, content and a type code, all settable.
 * LoadFromUJObject fills only the three strings, so Type keeps whatever it held before (0 on a new
 * instance).
 */
using System;
using SelveLix.Data;

public class MailSendData
{
	private string toCityName;
	private string title;
	private string content;
	private int type;

	public MailSendData ()
	{
	}
	
	public void LoadFromUJObject (UJObject param)
	{
		toCityName = param.GetUtfString ("tonam");
		title = param.GetUtfString ("emasub");
		content = param.GetUtfString ("emacon");
	}

	public string Content {
		get {
			return content;
		}
		set {
			content = value;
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

	public string ToCityName {
		get {
			return toCityName;
		}
		set {
			toCityName = value;
		}
	}

	public int Type {
		get {
			return type;
		}
		set {
			type = value;
		}
	}
	
}
