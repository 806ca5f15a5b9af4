namespace SelveLix.Data {
	public enum UJDataType {
	}
}
