/// <summary>
/// Server command ids. The unread-number command is the one PVETaskBtnCtrl sends (type and cid
/// in, type and unread out); the market and explore commands appear nowhere else in the code and
/// take free numbers.
/// </summary>
public enum ECommandId
{
	Mission_Unread_Num_Itnl = PVETaskBtnCtrl.CMD_LOAD_TASK_EXIST,
	PVE_Explore_List = 906,
	Market_Buy_Info = 2500,
	Market_Sell_Info = 2501,
	Market_Buy = 2502,
	Market_Sell = 2503
}
