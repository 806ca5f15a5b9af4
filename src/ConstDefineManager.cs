/// <summary>
/// Server reply codes ("state") of the army requests.
/// </summary>
public class ConstDefineManager {
	public enum Result {
		RESULT_SUCC = 1,
		RESULT_SERVER_OTHER_ERROR = 2
	}
}
