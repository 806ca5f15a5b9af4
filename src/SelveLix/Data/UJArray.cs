namespace SelveLix.Data {
	public class UJArray {
	}
}
