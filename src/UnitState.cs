/// <summary>
/// State of a PVE unit: it runs while the battle runs and stops when the battle finishes.
/// </summary>
public enum UnitState {
	Run,
	Stop,
}
