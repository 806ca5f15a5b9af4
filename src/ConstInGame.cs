/// <summary>
/// In-game constants. The league create and description panels alias EventType (to keep it apart
/// from UnityEngine.EventType) but use none of its values, so it holds none.
/// </summary>
public class ConstInGame {
	public enum EventType {
	}
}
