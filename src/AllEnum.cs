/// <summary>
/// Message ids of the panels' content updates.
/// </summary>
public class AllEnum {
	public enum GeneralMessage {
		LOAD_RECRUIT_GEN_INFO_SUCCESS = GeneralManagerPanelCtrl.CMD_LOAD_RECRUIT_GEN_INFO,
		LOAD_GET_CENERAL_LIST_SUCCESS = GeneralManagerPanelCtrl.CMD_RECRUIT_GEN_LISTS
	}
}
