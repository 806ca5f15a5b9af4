/// <summary>
/// Prototype ids of the city buildings; the government building is prototype 1 (CityManager names
/// it "cb-1-..." and stores that name as GOVBUILDINGID).
/// </summary>
public static class Tid
{
	public enum TID
	{
		GOV = 1
	}
}
