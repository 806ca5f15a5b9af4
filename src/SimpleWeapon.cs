/// <summary>
/// Weapon of a PVE unit: Fire hits the target after Delay seconds.
/// </summary>
public interface SimpleWeapon {
	void Fire(PVEUnitCtrl target);
	float Delay { get; }
}
