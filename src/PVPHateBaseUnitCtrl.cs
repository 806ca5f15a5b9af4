/*
 * Keeps a per-unit hate table and a list of related units, and shares hate through a static group
 * event. AddHateTarget adds to or accumulates a target's hate and then re-sorts the table by hate,
 * highest first. GetMostHateTarget returns the first living entry with positive hate.
 * ApplyHateRela pushes hate to every related unit, and ResetHate empties this unit's table and
 * removes it from the relation tables of all battle units.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVPHateBaseUnitCtrl : PVPUnitCtrl {
    [System.Serializable]
    public class PVPHateTarget {
        public int hateValue;
        public PVPUnitCtrl target;
        public PVPHateTarget(PVPUnitCtrl unit, int hate) {
            target = unit;
            hateValue = hate;
        }
    }

    /// <summary>
    /// Kept sorted by descending hateValue after each AddHateTarget. Entries are never removed
    /// except by ResetHate.
    /// </summary>
    public List<PVPHateBaseUnitCtrl.PVPHateTarget> hateTable = new List<PVPHateBaseUnitCtrl.PVPHateTarget>();
    public List<PVPHateBaseUnitCtrl> hateRelaTable = new List<PVPHateBaseUnitCtrl>();

    public delegate void GroupHateChangedDelegate(PVPUnitCtrl sender, PVPUnitCtrl attackTarget, int hateGroup, int hateValue);
    /// <summary>
    /// A static event shared by every unit. Subscribers filter by hate group and owner themselves.
    /// </summary>
    public static GroupHateChangedDelegate OnGroupHateChanged;

    public PVPUnitCtrl GetMostHateTarget() {
        foreach (PVPHateTarget hateTarget in hateTable) {
            if (hateTarget.target != null && !hateTarget.target.Dead) {
                if (hateTarget.hateValue > 0) {
                    return hateTarget.target;
                }
            }
        }

        return null;
    }

    public void AddHateTarget(PVPUnitCtrl target, int hate) {
        if (target == null || target.Dead) {
            return;
        }

        // Units never hate targets with the same owner.
        if (target.unitInfo.owner == unitInfo.owner) {
            return;
        }

        PVPHateTarget hateTarget = null;
        foreach (PVPHateTarget ht in hateTable) {
            if (ht.target == target) {
                hateTarget = ht;
                break;
            }
        }
        if (hateTarget != null) {
            hateTarget.hateValue += hate;
        } else {
            PVPHateTarget ht = new PVPHateTarget(target, hate);
            hateTable.Add(ht);
        }

        // List.Sort is not stable, so entries with equal hate may swap order.
        hateTable.Sort(SortHateTable);
    }

    private int SortHateTable(PVPHateTarget ht1, PVPHateTarget ht2) {
        // Subtracting the values sorts in descending order: hate values 3 and 7 end up as 7 then
        // 3.
        return ht2.hateValue - ht1.hateValue;
    }

    public void AddHateRela(PVPHateBaseUnitCtrl target) {
        if (hateRelaTable.Contains(target)) {
            return;
        }

        hateRelaTable.Add(target);
    }

    public void ApplyHateRela(PVPUnitCtrl killer, int damage) {
        foreach (PVPHateBaseUnitCtrl ctrl in hateRelaTable) {
            ctrl.AddHateTarget(killer, damage);
        }
    }

    public void ClearHate(PVPUnitCtrl target) {
        PVPHateTarget hateTarget = null;
        foreach (PVPHateTarget ht in hateTable) {
            if (ht.target == target) {
                hateTarget = ht;
                break;
            }
        }
        if (hateTarget != null) {
            // The entry is zeroed rather than removed. A later AddHateTarget for the same unit
            // adds to zero.
            hateTarget.hateValue = 0;
        }
    }

    public void RemoveHateRela(PVPHateBaseUnitCtrl target) {
        hateRelaTable.Remove(target);
    }

    public void ResetHate() {
        hateTable.Clear();
        // Removes this unit from every other unit's relation table, so it stops receiving their
        // shared hate until it is registered again.
        foreach (PVPUnitCtrl ctrl in battleManager.battleUnits) {
            if (ctrl is PVPHateBaseUnitCtrl) {
                (ctrl as PVPHateBaseUnitCtrl).RemoveHateRela(this);
            }
        }
    }
}
