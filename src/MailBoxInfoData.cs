/*
 * Holds a recipient city name, title, content and read state for one mail. It has no loader, so
 * its values come only through the setters.
 */
using SelveLix.Data;

public class MailBoxInfoData
{
	private int readMailState;
	private string toCityName;
	private string title;
	private string content;
	
	public MailBoxInfoData ()
	{
	}

	public string Content {
		get {
			return content;
		}
		set {
			content = value;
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

	public string ToCityName {
		get {
			return toCityName;
		}
		set {
			toCityName = value;
		}
	}

}
