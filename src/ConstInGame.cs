public class ConstInGame {
	public enum EventType {
	}
}
