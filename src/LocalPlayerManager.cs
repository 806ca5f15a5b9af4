/// <summary>
/// Codes shared by the local player's views: the result state of a server action that succeeded
/// and changed the player's own data (such as joining a league by invitation; plain success is 1), and the function kinds of the unread-number tips (missions use
/// 4 and announcements 5).
/// </summary>
public static class LocalPlayerManager {
	public enum ACTION_RET_STATE {
		PLAYER_INFO_REFRESH = 2
	}

	public enum UNREAD_TIP_FUN_TYPE {
		UNREAD_TIP_FUN_MAIL = UnreadNumTipCtrl.CROSS_CTRL_MAIL
	}
}
