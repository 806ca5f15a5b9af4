/// <summary>
/// Mail codes sent with the mailbox requests, on the numbering of MailReadData: the box (mail
/// type) to list, the mail type of a player's letter, and the read state (2, read) of an opened mail.
/// </summary>
public static class MailManager {
	public enum MAIL_BOX {
		SYSTEM = MailReadData.MAI_TY_SYSTEM,
		PLAYER = MailReadData.MAI_TY_ORDINARY
	}

	public enum MAIL_TYPE {
		USER = MailReadData.MAI_TY_ORDINARY
	}

	public enum MAIL_READ {
		READING = 2
	}
}
