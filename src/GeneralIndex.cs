/// <summary>
/// Indices of the general office (junjichu) tab: request sids, post types, the bubble command and
/// the list scroll time.
/// </summary>
public class GeneralIndex {
	/// <summary>
	/// sid of the full-info request made for a candidate general.
	/// </summary>
	public const int GENERAL_FUNCTION = 6;
	/// <summary>
	/// sid of the free general list, and the post list type of this tab.
	/// </summary>
	public const int GEN_RESOURCE_INTEND = 3;

	// Post types ("fun") of the general office, in list order.
	public const int JUNJI_6 = 6;
	public const int JUNJI_61 = 61;
	public const int JUNJI_62 = 62;
	public const int JUNJI_63 = 63;
	public const int JUNJI_64 = 64;
	public const int JUNJI_65 = 65;
	public const int JUNJI_66 = 66;

	public const int TIPS_BUBBLE_UNSET_APPOINT = BubblePanelCtrl.CALL_CONFIRM;

	public const float GENERALFUNCTION_SCROLLTARTGET_TIME = 0.3f;
}
