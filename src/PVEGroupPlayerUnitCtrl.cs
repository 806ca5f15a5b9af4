/*
 * Controls a player unit made of several soldier models, the ArmyPivotCtrl children, which move,
 * face and die together. OnInit collects the child pivots and takes the one flagged as center as
 * the core pivot. It places the unit and rotates the pivots from the network transform, then
 * spawns a billboard life bar. SetHealth turns lost health into lost pivots: it hides pivots as
 * damage grows and reactivates them when health rises. Firing, facing and aiming act on all the
 * pivots or on the core pivot.
 */
using UnityEngine;

public class PVEGroupPlayerUnitCtrl : PVEPlayerUnitCtrl, IPVEGroupUnit
{
    /// <summary>
    /// Filled in OnInit from all child pivots; FaceIt, SetHealth and the animation controller loop
    /// over it, so it must be set before they first run.
    /// </summary>
    private ArmyPivotCtrl[] pivots = null;
    /// <summary>
    /// The last child pivot whose center flag is set; used as the anchor for aiming, damage tips
    /// and the selection ring.
    /// </summary>
    private ArmyPivotCtrl corePivot = null;

    private LifeBarCtrl lifeCtrl;

    public ArmyPivotCtrl[] Pivots { get { return pivots; } }
    public ArmyPivotCtrl CorePivot { get { return corePivot; } }

    public override void OnInit()
    {
        base.OnInit();

        // Adds the animation controller now, but its Start runs later, after the pivots below are
        // collected, so it can read Pivots.
        SetupBehavior();

        pivots = gameObject.GetComponentsInChildren<ArmyPivotCtrl>();
        foreach (ArmyPivotCtrl pivot in pivots)
        {
            if (pivot.center)
            {
                corePivot = pivot;
            }
        }

        //init position
        transform.position = unitInfo.netTrans.Position;
        // Only the pivots get the network rotation; the root is only positioned, so facing is
        // handled per pivot in FaceIt.
        foreach (ArmyPivotCtrl pivot in pivots)
        {
            pivot.transform.localEulerAngles = unitInfo.netTrans.AngleRotation;
        }

        //init life bar
        GameObject obj = GameObject.Instantiate(battleManager.GetLifebarPrefab(unitInfo)) as GameObject;
        lifeCtrl = obj.GetComponent<LifeBarCtrl>();
        lifeCtrl.Init(unitInfo.name, unitInfo.prototypeId, camp);
        lifeCtrl.SetHealth(health);
        // The life bar follows this transform, hovering 2.5 units above it.
        lifeCtrl.GetComponent<BillboardCtrl>().Init(transform, new Vector3(0, 2.5f, 0));
    }

    public override void Fire(PVEUnitCtrl target)
    {
        // Attack sits on a higher animation layer than idle and move, so it plays over the looping
        // clip on every pivot.
        GetComponent<PVEGroupUnitAnimationCtrl>().PlayAnimation("attack");

        //sound & attack
        SoundManager.Instance.PlayAttack(audio, unitInfo.prototypeId, unitInfo.model);
        SimpleWeapon weapon = GetComponent(typeof(SimpleWeapon)) as SimpleWeapon;
        weapon.Fire(target);
    }

    public override void OnDamage(PVEUnitCtrl killer, int damage)
    {
        if (Dead) return;

        int newHealth = health - damage;
        // Health is floored at 0 so overkill never goes negative; SetHealth then handles pivot
        // loss and death.
        SetHealth(Mathf.Max(0, newHealth));

        // Damage numbers float up only for units that survived the hit, starting at the core
        // pivot.
        if (!Dead)
        {
            //fly pickup tips
            GameObject obj = GameObject.Instantiate(battleManager.flyPickupPrefab[1]) as GameObject;
            obj.transform.position = corePivot.transform.position;

            FlyPickupTipCtrl tipCtrl = obj.GetComponent<FlyPickupTipCtrl>();
            tipCtrl.showTime = 3f;
            tipCtrl.speed = 2.0f;
            tipCtrl.Init(string.Format("-{0}", damage));
        }
    }

    public override void SetHealth(int newHealth)
    {
        Health = newHealth;
        lifeCtrl.SetHealth(health);

        // Counts fifths of health lost, rounded down. With maxHealth 100 and health 55,
        // (45/100)/0.2 = 2.25 gives 2, so pivots with Id up to 2 are removed and higher Ids are
        // kept or reactivated.
        int pivotId = Mathf.FloorToInt((float)(maxHealth - health) / (float)maxHealth / 0.2f);
        // Only pivots whose active state must change are touched, so repeated calls don't spawn
        // death effects again.
        foreach (ArmyPivotCtrl pivot in pivots) 
        {
            if (pivot.Id <= pivotId && pivot.gameObject.active) 
            {
                PivotDie(pivot);
            }

            if (pivot.Id > pivotId && !pivot.gameObject.active)
            {
                pivot.gameObject.SetActiveRecursively(true);
            }
        }

        if (Dead) 
        {
            //sound
            SoundManager.Instance.PlayUnitDead(unitInfo.model, Vector3.zero);

            //全军覆没了么
            if (unitInfo.prototypeId == 10 && unitInfo.owner.Self)
            {
                // Reached only when the dead unit has prototype id 10 and belongs to the local
                // player; the general skill panel is then disabled.
                PVEGeneralSkillPanelCtrl skillPanel = GameObject.FindObjectOfType(typeof(PVEGeneralSkillPanelCtrl)) as PVEGeneralSkillPanelCtrl;
                skillPanel.DisableSkill();
            }

            // Hides the life bar and the whole unit rather than destroying them.
            lifeCtrl.gameObject.SetActiveRecursively(false);
            gameObject.SetActiveRecursively(false);
        }
    }

    public override void ShowRing(bool enable)
    {
        base.ShowRing(enable);

        // The base method only records the flag; the visible ring is shown on the core pivot.
        CorePivot.ShowRing(enable);
    }

    public override void FaceIt(Vector3 faceDir, float rotateSpeed)
    {
        foreach (ArmyPivotCtrl pivotCtrl in pivots)
        {
            // A zero direction is skipped because LookRotation needs a non-zero view vector. Each
            // pivot turns by a fraction deltaTime × rotateSpeed of the remaining angle per frame.
            if (faceDir != Vector3.zero)
            {
                Quaternion targetRotation = Quaternion.LookRotation(faceDir, Vector3.up);
                pivotCtrl.transform.rotation = Quaternion.Slerp(pivotCtrl.transform.rotation, targetRotation, Time.deltaTime * rotateSpeed);
            }
        }
    }

    public override bool AimingAt(PVEUnitCtrl target)
    {
        Vector3 dir = target.transform.position - transform.position;
        dir.y = 0;

        // The unit counts as aimed when the flattened direction to the target is within 45 degrees
        // of the core pivot's forward, a 90-degree cone.
        return Vector3.Angle(corePivot.transform.forward, dir) < 45.0f;
    }

    private void PivotDie(ArmyPivotCtrl ctrl)
    {
        // Hides the pivot and leaves a death effect at its position and rotation, destroyed after
        // 5 seconds.
        ctrl.gameObject.SetActiveRecursively(false);

        GameObject obj = battleManager.LoadUnitDiePrefab(unitInfo, unitInfo.owner.Self);
        GameObject bbb = (GameObject)GameObject.Instantiate(obj, ctrl.transform.position, ctrl.transform.rotation);
        GameObject.Destroy(bbb, 5f);
    }

    private void SetupBehavior()
    {
        gameObject.name = unitInfo.name;
        
        // Player-camp units get a "self-" name prefix, and every group unit goes on the army layer
        // whatever its camp.
        if (unitInfo.camp == PVEArmy.CAMP_PLAYER)
        {
			gameObject.name = "self-" + unitInfo.name;
        }
        
        gameObject.layer = BattleLayer.ArmyLayer;
        
        gameObject.AddComponent<PVEGroupUnitAnimationCtrl>();
    }
}
