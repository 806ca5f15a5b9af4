/*
 * Contract for a unit that exposes its ArmyPivotCtrl pivots and one core pivot.
 */
#region Using Namespace

using UnityEngine;

#endregion
#region PVEGroupUnit ArmyPivot

public interface IPVEGroupUnit 
{
  
    ArmyPivotCtrl[] Pivots { get; }
    ArmyPivotCtrl CorePivot { get; }
}
#endregion
