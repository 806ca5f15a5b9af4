/// <summary>
/// The "state" of a server reply: 1 success, -1 failure (the reply's "msg" says why).
/// </summary>
public enum ECommandResult
{
	Success = 1,
	Fail = -1
}
