/// <summary>
/// Building prototype ids.
/// </summary>
public class Tid {
	public enum TID {
		GOV = 1
	}
}
