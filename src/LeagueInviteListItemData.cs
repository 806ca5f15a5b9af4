/*
 * Holds one candidate row in a league invite list, copied field by field from a server object by
 * LoadFromUJObject and editable through setters.
 */
using SelveLix.Data;

/// <summary>
/// 邀请列表数据
/// </summary>
public class LeagueInviteListItemData
{
	private int posId;
	private string posName;
	private int fame;
	private long cid;
	private int avatar;
	private string name;
	private int level;
	private string leaname;
	private int batsta;
	private int onLine;
	
	public LeagueInviteListItemData()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		posId = param.GetInt("posid");
		posName = param.GetUtfString("posname");
		fame = param.GetInt("fame");
		cid = param.GetLong("cid");
		avatar = param.GetInt("avatar");
		name = param.GetUtfString("name");
		level = param.GetInt("level");
		// The league name comes from "leaname", the same key LeagueMemberData uses for its league
		// name.
		leaname = param.GetUtfString("leaname");
		// batsta and online are kept as raw ints; LeagueMemberData reads the same "batsta" and
		// "online" keys into its battle and online states.
		batsta = param.GetInt("batsta");
		onLine = param.GetInt("online");
	}

	public int PosId {
		get {
			return posId;
		}
		set {
			posId = value;
		}
	}

	public string PosName {
		get {
			return posName;
		}
		set {
			posName = value;
		}
	}
	
	public int Fame {
		get {
			return fame;
		}
		set {
			fame = value;
		}
	}

	public long Cid {
		get {
			return cid;
		}
		set {
			cid = value;
		}
	}

	public int Avatar {
		get {
			return avatar;
		}
		set {
			avatar = value;
		}
	}

	public string Name {
		get {
			return name;
		}
		set {
			name = value;
		}
	}
	
	public int Level {
		get {
			return level;
		}
		set {
			level = value;
		}
	}

	public string LeaName {
		get {
			return leaname;
		}
		set {
			leaname = value;
		}
	}

	public int Batsta {
		get {
			return batsta;
		}
		set {
			batsta = value;
		}
	}

	public int OnLine {
		get {
			return onLine;
		}
		set {
			onLine = value;
		}
	}
}
