namespace SelveLix.Data {
	/// <summary>
	/// Type tag of a value held in a UJObject or UJArray, one per JSON value kind the protocol uses.
	/// </summary>
	public enum UJDataType {
		NULL = 0,
		BOOL = 1,
		INT = 2,
		LONG = 3,
		FLOAT = 4,
		DOUBLE = 5,
		UTF_STRING = 6,
		UJOBJECT = 7,
		UJARRAY = 8
	}
}
