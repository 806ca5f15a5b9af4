namespace SelveLix.Data {
	public class UJObject {
	}
}
