/// <summary>
/// Holds one log entry: an integer type code and its message text, which DetectGlobalArgs colors by
/// type when it draws the log overlay.
/// </summary>
public class SimpleLog
{
    public int type;
    public string msg;
	
    public SimpleLog(int type, string msg)
    {
		this.type = type;
		this.msg = msg;
    }
}
