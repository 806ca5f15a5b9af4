/// <summary>
/// A member's post in the league ("leapost"): the league panels give post 1 the leader's buttons
/// and post 3 the plain member's.
/// </summary>
public enum LeaguePost
{
	LEADER = 1,
	Member = 3
}
