namespace SelveLix {
	public class SelveLixEvent {
	}
}
