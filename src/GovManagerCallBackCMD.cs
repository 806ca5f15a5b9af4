/// <summary>
/// Callback commands of the government panels. The garrison ones are the garrison panel's CALL_*
/// commands where their meaning matches; the confirm box ones are its button ids.
/// </summary>
public enum GovManagerCallBackCMD {
	CMD_NO_CALLBACK = GarrisonManagerPanelCtrl.CALL_COMPLETE_BRING,
	CMD_GOV1_GARRISON = GarrisonManagerPanelCtrl.CALL_SET_GARRISON,
	CMD_SLAVE_RECALL_FROM_SLAVE = GarrisonManagerPanelCtrl.CALL_CANCEL_GARRISON,
	CMD_RELOADDATA_FROM_SERVER = 11,
	CMD_GOV1_RECRUIT = 12,
	CMD_GOV3_RECRUIT = 13,
	CMD_GOV3_HIM = 14,
	CMD_RESPONSE_WIN_YES_CALLBACK = DefaultButtonID.SECOND_BUTTON,
	CMD_RESPONSE_WIN_NO_CALLBACK = DefaultButtonID.THIRD_BUTTON,
	CMD_RESPONSE_WIN_CANCEL_CALLBACK = DefaultButtonID.CLOSE_BUTTON
}
