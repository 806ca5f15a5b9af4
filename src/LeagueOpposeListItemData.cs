/*
 * Holds one row of league battle totals (battles, wins, losses and the count read from
 * "exploits"), filled by LoadFromUJObject and editable through setters.
 */
using SelveLix.Data;
public class LeagueOpposeListItemData
{
	private long leagueId;
	private string leagueName;
	private int battleCount;
	private int winCount;
	private int loseCount;
	private int absWinCount;

	public LeagueOpposeListItemData()
	{
	}
	
	public void LoadFromUJObject(UJObject param)
	{
		leagueId = param.GetLong("id");
    	leagueName = param.GetUtfString("name");
    	battleCount = param.GetInt("battlecount");
    	winCount = param.GetInt("win");
    	loseCount = param.GetInt("lose");
    	// absWinCount is read from the "exploits" key; nothing here checks that wins and losses
    	// add up to battleCount.
    	absWinCount = param.GetInt("exploits");
	}

	public int BattleCount {
		get {
			return battleCount;
		}
		set {
			battleCount = value;
		}
	}

	public long LeagueId {
		get {
			return leagueId;
		}
		set {
			leagueId = value;
		}
	}

	public string LeagueName {
		get {
			return leagueName;
		}
		set {
			leagueName = value;
		}
	}
    
	public int LoseCount {
		get {
			return loseCount;
		}
		set {
			loseCount = value;
		}
	}

	public int WinCount {
		get {
			return winCount;
		}
		set {
			winCount = value;
		}
	}
	
	public int AbsWinCount {
		get {
			return absWinCount;
		}
		set {
			absWinCount = value;
		}
	}
}
