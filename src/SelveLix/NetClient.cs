namespace SelveLix {
	public class NetClient {
	}
}
