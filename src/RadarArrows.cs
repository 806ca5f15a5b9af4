using UnityEngine;

/// <summary>
/// Scene component for the battle radar arrows. The only use the code makes of it is
/// BattleReportV2Ctrl.ShowPanel turning it off (Behaviour.enabled) while a report is shown, so it
/// carries no members of its own.
/// </summary>
public class RadarArrows : MonoBehaviour {
}
