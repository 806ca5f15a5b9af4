/*
 * Contract for a PVE unit controller: it is set up from a PVEArmy, exposes its game object,
 * transform, army data and UnitState, and lets listeners subscribe to state changes.
 */
using UnityEngine;

/// <summary>
/// Listeners receive the unit whose state changed.
/// </summary>
public delegate void PVEUnitStateChangedDelegate(IPVEUnitCtrl del);

public interface IPVEUnitCtrl
{
    GameObject gameObject { get; }

    Transform transform { get; }

    PVEArmy ArmyInfo { get; }

    UnitState State { get; }

    void Init(PVEArmy army);

    //添加和移除状态改变委托
    void AddStateChangedDelegate(PVEUnitStateChangedDelegate del);
    void RemoveStateChangedDelegate(PVEUnitStateChangedDelegate del);
}
