/*
 * Keeps a threat list for each unit, sorted from highest to lowest hate, plus a list of related
 * units that share hate. AddHateTarget adds or accumulates hate and re-sorts, so GetMostHateTarget
 * returns the first live target with positive hate. ApplyHateRela pushes one attacker and amount
 * into each related unit's table. ResetHate empties this table and removes this unit from the
 * relation list of every HateBaseUnitCtrl in the battle.
 */
using UnityEngine;
using System;

public class HateBaseUnitCtrl : PVEUnitCtrl {

    [Serializable]
    public class HateTarget
    {
        public PVEUnitCtrl target;
        public int hateValue;

        public HateTarget(PVEUnitCtrl unit, int hate)
        {
            this.target = unit;
            this.hateValue = hate;
        }
    }

    public delegate void GroupHateChangedDelegate(PVEUnitCtrl sender, PVEUnitCtrl attackTarget, int hateGroup, int hateValue);
    public static GroupHateChangedDelegate OnGroupHateChanged;

    //hate value
    public System.Collections.Generic.List<HateTarget> hateTable = new System.Collections.Generic.List<HateTarget>();
    public System.Collections.Generic.List<HateBaseUnitCtrl> hateRelaTable = new System.Collections.Generic.List<HateBaseUnitCtrl>();

    public PVEUnitCtrl GetMostHateTarget() {
        foreach (HateTarget ht in hateTable) {
            if (ht.target != null && !ht.target.Dead && ht.hateValue > 0)
                return ht.target;
        }
        return null;
    }

    public void AddHateTarget(PVEUnitCtrl target, int hate) {
        if (target == null || target.Dead)
            return;
        HateTarget ht = null;
        foreach (HateTarget t in hateTable)
        {
            if (t.target == target)
            {
                ht = t;
                break;
            }
        }
        // An existing entry accumulates the added amount; a new target starts at exactly the given
        // hate.
        if (ht != null) { ht.hateValue += hate; } else {
            ht = new HateTarget(target, hate);
            hateTable.Add(ht);
        }
       
        // Re-sorting after every change keeps the highest hate first, which GetMostHateTarget
        // depends on.
        hateTable.Sort(SortHateTable);
    }

    int SortHateTable(HateTarget ht1, HateTarget ht2) {
        // The result is positive when ht2 is larger, so ht2 sorts first: with values 30 and 50,
        // the 50 entry comes first.
        return ht2.hateValue - ht1.hateValue;
    }

    public void AddHateRela(HateBaseUnitCtrl target) {
        // The Contains check keeps each related unit at most once, so ApplyHateRela never adds
        // hate twice to the same unit.
        if (hateRelaTable.Contains(target))
            return;
        hateRelaTable.Add(target);
    }

    public void ApplyHateRela(PVEUnitCtrl killer, int damage) {
        foreach (HateBaseUnitCtrl h in hateRelaTable) {
            h.AddHateTarget(killer, damage);
        }
    }

    /// <summary>
    /// Zeroes the entry instead of removing it; the entry stays in the table, but GetMostHateTarget
    /// skips it until new hate is added.
    /// </summary>
    public void ClearHate(PVEUnitCtrl target) {
        HateTarget ht = null;
        foreach (HateTarget t in hateTable) {
            if (t.target == target) {
                ht = t;
                break;
            }
        }
        if (ht != null) ht.hateValue = 0;
    }


    public void RemoveHateRela(HateBaseUnitCtrl target) {
        hateRelaTable.Remove(target);
    }

    public void ResetHate() {
        hateTable.Clear();
        foreach (PVEUnitCtrl ctrl in battleManager.battleUnits) {
            if (ctrl is HateBaseUnitCtrl) {
                ((HateBaseUnitCtrl)ctrl).RemoveHateRela(this);
            }
        }
    }
}
