/// <summary>
/// Reply codes ("state") of a server command.
/// </summary>
public enum ECommandResult {
	Fail = -1,
	Success = 1
}
