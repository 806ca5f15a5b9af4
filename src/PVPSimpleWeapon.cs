/*
 * Contract for a weapon that fires at a PVPUnitCtrl and reports a delay.
 */
#region Using Namespace

using UnityEngine;

#endregion

/// <summary>
/// 简单武器接口
/// </summary>
public interface PVPSimpleWeapon
{
    void Fire(PVPUnitCtrl target);
    float Delay { get; }
}
