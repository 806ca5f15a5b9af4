/*
 * Controls an AI-driven army group made of several pivot figures under one object. OnInit names
 * and layers the object, collects the pivots, picks the one flagged center as the reference for
 * aiming and damage pop-ups, places the group from the unit's network transform and creates a life
 * bar. Damage flows from OnDamage into SetHealth, which hides pivots as health falls and spawns
 * their death prefabs. On death the group is hidden and NPC units drop military medals.
 */
using SelveLix.Data;
using UnityEngine;

public class PVEGroupAIUnitCtrl : PVEAIUnitCtrl, IPVEGroupUnit
{
    private ArmyPivotCtrl[] pivots;
    public ArmyPivotCtrl[] Pivots
    {
        get { return pivots; }
    }

    private ArmyPivotCtrl corePivot;
    public ArmyPivotCtrl CorePivot
    {
        get { return corePivot; }
    }

    private LifeBarCtrl lifeCtrl;
    /// <summary>
    /// Camp at OnInit; ChangeCamp does not update it, so PivotDie keeps choosing death prefabs by
    /// the original side.
    /// </summary>
    private int initCamp;

    public override void OnInit()
    {
        base.OnInit();
        initCamp = camp;
        SetupBehavior();
        // pivot
        pivots = GetComponentsInChildren<ArmyPivotCtrl>();
        foreach (ArmyPivotCtrl armyPiv in pivots)
        {
            // The last pivot flagged center becomes the core pivot; AimingAt and the damage pop-up
            // read it, so a group needs at least one.
            if (armyPiv.center) {
          	    corePivot = armyPiv;
            }
        }

        transform.position = unitInfo.netTrans.Position;
        foreach (ArmyPivotCtrl armyPiv in pivots)
        {
            armyPiv.transform.localEulerAngles = unitInfo.netTrans.AngleRotation;
        }

        // life bar
        GameObject obj = (GameObject)Instantiate(battleManager.GetLifebarPrefab(unitInfo));
        lifeCtrl = obj.GetComponent<LifeBarCtrl>();
        lifeCtrl.Init(unitInfo.name, unitInfo.prototypeId, camp);
        lifeCtrl.SetHealth(health);
        lifeCtrl.GetComponent<BillboardCtrl>().Init(transform, new Vector3(0f, 2.5f, 0));
    }

    public override void Fire(PVEUnitCtrl target)
    {
        GetComponent<PVEGroupUnitAnimationCtrl>().PlayAnimation("attack");
        SoundManager.Instance.PlayAttack(audio,
            unitInfo.prototypeId, unitInfo.model);
        SimpleWeapon weapon = GetComponent(typeof(SimpleWeapon)) as SimpleWeapon;
        weapon.Fire(target);
    }

    /// <summary>
    /// Hate is recorded before health drops, so even the killing blow updates hate tables and group
    /// hate. Health is clamped at 0, and the pop-up is only shown if the unit survives.
    /// </summary>
    public override void OnDamage(PVEUnitCtrl killer, int damage)
    {
        if (Dead)
        {
            return;
        }

        // stat
        AddHateTarget(killer, damage);
        ApplyHateRela(killer, damage);
        if (policy != null && HateBaseUnitCtrl.OnGroupHateChanged != null)
        {
            HateBaseUnitCtrl.OnGroupHateChanged((PVEAIUnitCtrl)this, killer, this.policy.hateGroup, 1);
        }

        // dmg
        int health = this.health - damage;
        SetHealth(Mathf.Max(0, health));

        // show
        if ( ! Dead)
        {
            GameObject flyObj = (GameObject)Instantiate(battleManager.flyPickupPrefab[1]);
            flyObj.transform.position = corePivot.transform.position;
            FlyPickupTipCtrl ctrl = flyObj.GetComponent<FlyPickupTipCtrl>();
            ctrl.showTime = 3;
            ctrl.speed = 2f;
            ctrl.Init(string.Format("-{0}", damage));
        }
    }

    public override void SetHealth(int newHealth)
    {
        Health = newHealth;
        lifeCtrl.SetHealth(health);

        // Each 20% of lost health kills one more pivot Id. Example: maxHealth 1000 and health 550
        // give 450/1000/0.2 = 2.25, floored to 2, so pivots with Id up to 2 die; pivots above that
        // are reactivated if health rose.
        int dieId = Mathf.FloorToInt((maxHealth - health) / (float)maxHealth / 0.2f);
        foreach (ArmyPivotCtrl arm in pivots)
        {
            if (arm.Id <= dieId && arm.gameObject.active)
            {
                PivotDie(arm);
            }

            if (arm.Id > dieId && ! arm.gameObject.active)
            {
                arm.gameObject.SetActiveRecursively(true);
            }
        }

        if (Dead)
        {
            SoundManager.Instance.PlayUnitDead(unitInfo.model, Vector3.zero);
            lifeCtrl.gameObject.SetActiveRecursively(false);
            gameObject.SetActiveRecursively(false);

            if (camp == PVEArmy.CAMP_NPC)
            {
                DropMilitaryMedal();
            }
        }
    }

    public override void FaceIt(Vector3 faceDir, float rotateSpeed)
    {
        // Each pivot turns toward faceDir by a time-scaled slerp step; a zero direction leaves
        // them unchanged.
        foreach (ArmyPivotCtrl armyPiv in pivots)
        {
            if (faceDir != Vector3.zero)
            {
                Quaternion q = Quaternion.LookRotation(faceDir, Vector3.up);
                armyPiv.transform.rotation = Quaternion.Slerp(armyPiv.transform.rotation, q, Time.deltaTime * rotateSpeed);
            }
        }
    }

    public override bool AimingAt(PVEUnitCtrl target)
    {
        Vector3 targetDir = target.transform.position - transform.position;
        targetDir.y = 0;
        // Compares only horizontal direction: the target counts as aimed at when it is within 45
        // degrees of the core pivot's forward.
        return Vector3.Angle(corePivot.transform.forward, targetDir) < 45;
    }

    public override void Escaped()
    {
        Runaway = true;
        lifeCtrl.gameObject.SetActiveRecursively(false);
        gameObject.SetActiveRecursively(false);
    }

    private void PivotDie(ArmyPivotCtrl ctrl)
    {
        ctrl.gameObject.SetActiveRecursively(false);
        GameObject go = battleManager.LoadUnitDiePrefab(unitInfo, !( initCamp == PVEArmy.CAMP_NPC));
        GameObject arm = (GameObject)Instantiate(go, ctrl.transform.position, ctrl.transform.rotation);
        Destroy(arm, 5f);
    }

    void SetupBehavior()
    {
        gameObject.name = unitInfo.name;
        if (unitInfo.camp == PVEArmy.CAMP_PLAYER)
        {
            gameObject.name = "self-" + unitInfo.name;
        }

        if (camp == PVEArmy.CAMP_NPC)
        {
            gameObject.layer = BattleLayer.EnemyLayer;
        }

        if (camp == PVEArmy.CAMP_FRIENDLY || camp == PVEArmy.CAMP_PLAYER)
        {
            gameObject.layer = BattleLayer.ArmyLayer;
        }

        gameObject.AddComponent<PVEGroupUnitAnimationCtrl>();
    }

    public override void ChangeCamp(int camp)
    {
        base.ChangeCamp(camp);
        this.camp = camp;

        if (this.camp == PVEArmy.CAMP_NPC)
        {
            gameObject.layer = BattleLayer.EnemyLayer;
        }

        if (this.camp == PVEArmy.CAMP_FRIENDLY || this.camp == PVEArmy.CAMP_PLAYER)
        {
            gameObject.layer = BattleLayer.ArmyLayer;
        }

        lifeCtrl.Init(unitInfo.name, unitInfo.prototypeId, camp);
    }

    /// <summary>
    /// Prototype 10 drops round(level × random 1 to 2), so level 4 gives 4 to 8. Other prototypes
    /// divide the health lost by their Util.militaryMedal value and round. Random.Range with ints
    /// excludes the upper bound, so 1000 lost over 300 gives 3 and then 0, 1 or 2 medals. Zero
    /// drops nothing, and prototypes missing from the table drop nothing.
    /// </summary>
    private void DropMilitaryMedal()
    {
        int num = 0;
        if (unitInfo.prototypeId == 10)
        {
            num = Mathf.RoundToInt(unitInfo.level * Random.Range(1f, 2f));
        }
        else
        {
            if ( ! Util.militaryMedal.ContainsKey(unitInfo.prototypeId))
            {
                return;
            }

            int deltaHealth = Mathf.Max(0, maxHealth - health);
            num = Mathf.RoundToInt(((float)deltaHealth / Util.militaryMedal[unitInfo.prototypeId]));
            num = Random.Range(0, num);
        }

        if (num == 0)
        {
            return;
        }
        
        int type = battleManager.battle.GetMedalType(num);
        GameObject item = Spawner.Instance.Spawn(battleManager.militaryMedalPrefabMap[type],
            transform.position, Quaternion.identity);
        item.name = "star-" + type;
        item.transform.position = transform.position;
        MilitaryMedalCtrl medal = item.GetComponent<MilitaryMedalCtrl>();
        medal.Init(num);
    }
}
