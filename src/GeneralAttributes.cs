/// <summary>
/// General attribute codes.
/// </summary>
public class GeneralAttributes {
	/// <summary>
	/// General states (GeneralAttributeData.State); 1 to 5 are the working states.
	/// </summary>
	public enum ST {
		NORMAL = 0
	}
}
