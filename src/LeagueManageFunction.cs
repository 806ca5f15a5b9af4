/// <summary>
/// Functions (tabs) of the league management window. Each value indexes
/// LeagueManagePanelCtrl.allTabCtrls and matches its FUNCTION_ constants.
/// </summary>
public enum LeagueManageFunction
{
	LeagueBaseInfo = LeagueManagePanelCtrl.FUNCTION_BASE_INFO,
	LeagueMember = LeagueManagePanelCtrl.FUNCTION_LEAGUE_MEMBER,
	PlayerApply = LeagueManagePanelCtrl.FUNCTION_PLAYER_APPLY,
	PlayerInvite = LeagueManagePanelCtrl.FUNCTION_PLAYER_INVITE,
	LeagueEvent = LeagueManagePanelCtrl.FUNCTION_LEAGUE_EVENT
}
