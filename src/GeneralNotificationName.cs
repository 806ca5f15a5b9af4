/// <summary>
/// Ids of the general manager's content updates, which are the commands of the replies.
/// </summary>
public class GeneralNotificationName {
	public const int UPDATE_APPOINT_LEADER_CHANGE = GeneralManagerPanelCtrl.CMD_LOOK_FULL_GENERAL_INFO;
	public const int UPDATE_FREE_GENLIST = GeneralManagerPanelCtrl.CMD_LOAD_FREE_GEN_LIST;
	public const int UPDATE_FUNCLIST_CHANGE = GeneralManagerPanelCtrl.CMD_GEN_FUNCTION_LIST;
	public const int UPDATE_UNSET_APPOINT_SUCCESS = GeneralManagerPanelCtrl.CMD_APPLY_GEN_FUNCTION;
	public const int UPDATE_FUNCLIST_ADD_GEN_SUCCESS = GeneralManagerPanelCtrl.CMD_DECAPITATION_GEN_FUNCTION;
}
