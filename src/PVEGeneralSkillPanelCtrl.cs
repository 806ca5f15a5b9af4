/*
 * Shows the local side's general skills as a scroll list of buttons and, when one is pressed,
 * turns the skill into a GeneralReact and starts one of four coroutines chosen by its type. Awake
 * builds three prefab lookups before anything else runs. Init then fills the list, and the inited
 * flag gates presses until DisableSkill clears it. Each coroutine plays a cast effect on the
 * caster's general and waits. When the caster is the local side, it puts every button on the
 * shared cooldown before acting on living units. A caster from the other side acts on the opposite
 * units and leaves the buttons alone.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SelveLix;

public class PVEGeneralSkillPanelCtrl : MonoBehaviour
{
    /// <summary>
    /// Each prefab name must hold a numeric id after its first underscore; AddSkillPrefab uses it
    /// as the key that CreateGSItem matches against GeneralSkill.DisplayId.
    /// </summary>
    public GameObject [] skillPrefabs;
    /// <summary>
    /// Keyed by position starting at 1 and looked up with gr.type, so the array order must line up
    /// with the effect type values.
    /// </summary>
    public GameObject [] skillEffectPrefabs;	//角色自身状态效果Prefab
    /// <summary>
    /// Also keyed from 1 by position. TargetEffect spawns the entry at the screen-centre hit point,
    /// and TargetBlood spawns it at the caster's general.
    /// </summary>
    public GameObject [] skillEffect2Prefabs;	//对敌人释放效果Prefab
    /// <summary>
    /// Attached to the casting general for one second at the start of every coroutine.
    /// </summary>
    public GameObject genFireEffectPrefab;
	/// <summary>
	/// Spawned at the damage point of each unit that DoHitArmy hits.
	/// </summary>
	public GameObject fireExplosionPrefab;
    public UIPanelBase contentPanel;
    public UIScrollList scrollList;
    /// <summary>
    /// Set by Init and cleared by DisableSkill; OnSkillPressed ignores presses while it is false.
    /// </summary>
    public bool inited = false;

    private PVEBattleManager battleManager;
    private Dictionary <int, GameObject> skillPrefabMap;
    private Dictionary <int, GameObject> skillEffectPrefabMap;	//角色自身状态效果Map
    private Dictionary <int, GameObject> skillEffect2PrefabMap;	//对敌人释放效果Map
    private NetClient client;

    /// <summary>
    /// The maps must exist before CreateGSItem or any coroutine indexes them. The battle manager
    /// lookup must also precede Init, which reads the local side's general from it.
    /// </summary>
    private void Awake()
    {
        AddSkillPrefab ();
        AddSkillEffectPrefab ();
        AddSkillEffect2Prefab ();
        battleManager = FindObjectOfType(typeof( PVEBattleManager )) as PVEBattleManager;
    }

    /// <summary>
    /// ClearList runs first, so a repeated Init starts from an empty list rather than appending
    /// duplicate buttons.
    /// </summary>
    public void Init()
    {
        scrollList.ClearList (true);
        GeneralSkill[] genSkills = battleManager.battle.Self.general.GenSkills;
        foreach (GeneralSkill gs in genSkills)
        {
            scrollList.AddItem(CreateGSItem(gs));
        }
        inited = true;
        contentPanel.StartTransition (UIPanelManager.SHOW_MODE.BringInForward);
    }

    /// <summary>
    /// The panel flag is cleared before the loop, so any press that arrives is dropped; each
    /// button's controller is then switched off as well.
    /// </summary>
    public void DisableSkill()
    {
        inited = false;
        for (int i = 0; i < scrollList.Count; i++)
        {
            GeneralSkillReactCtrl gSkillCtrl = scrollList.GetItem(i).gameObject.GetComponent<GeneralSkillReactCtrl>();
            gSkillCtrl.inited = false;
            gSkillCtrl.SetBtnState (false);
        }
    }

    /// <summary>
    /// Indexing the map throws KeyNotFoundException when no prefab was registered for gs.DisplayId.
    /// The button's Data holds its controller so OnSkillPressed can recover the skill through
    /// CURCtrl.gs. The child named "level" is given the skill name.
    /// </summary>
    private GameObject CreateGSItem(GeneralSkill gs)
    {
        GameObject go = Instantiate (skillPrefabMap [gs.DisplayId]) as GameObject;
        GeneralSkillReactCtrl CURCtrl = go.GetComponent <GeneralSkillReactCtrl> ();
        CURCtrl.Init (gs);
        CURCtrl.btn.Data = CURCtrl;
        CURCtrl.btn.SetValueChangedDelegate (OnSkillPressed);
        Transform tr = go.transform.FindChild ("level");
        SpriteText level = tr.GetComponent <SpriteText> ();
        level.Text = gs.Name;
        return go;
    }


    /// <summary>
    /// Every button is switched off before the cast starts. When the caster is the local side, the
    /// coroutine later starts their cooldown timers.
    /// </summary>
    private void OnSkillPressed(IUIObject obj)
    {
        if (inited == false)
        {
            return;
        }
        GeneralSkillReactCtrl CURCtrl = ((IEZDragDrop)obj).Data as GeneralSkillReactCtrl;
        for (int i = 0; i < scrollList.Count; i++)
        {
            GeneralSkillReactCtrl gSkillCtrl = scrollList.GetItem(i).gameObject.GetComponent<GeneralSkillReactCtrl>();
            gSkillCtrl.SetBtnState (false);
        }
        UseSkill (CURCtrl.gs);
    }

    private void AddSkillPrefab()
    {
        skillPrefabMap = new Dictionary<int, GameObject> ();
        foreach (GameObject go in skillPrefabs) {
            // Example: a prefab named "X_12" or "X_12_b" is stored under key 12. A name without an
            // underscore throws IndexOutOfRangeException, a non-numeric part throws
            // FormatException, and two prefabs with the same id make Add throw ArgumentException.
            int gsId = Convert.ToInt32(go.name.Split('_')[1]);
            skillPrefabMap.Add(gsId, go);
        }
    }

    private void AddSkillEffectPrefab()
    {
        skillEffectPrefabMap = new Dictionary<int, GameObject> ();
        // The first prefab gets key 1, the second key 2 and so on, so a gr.type outside 1..length
        // has no entry.
        int typeId = 1;
        foreach (GameObject go in skillEffectPrefabs) {
            skillEffectPrefabMap.Add(typeId++, go);
        }
    }

    //添加敌我单体释放技能图像Map
    private void AddSkillEffect2Prefab()
    {
        skillEffect2PrefabMap = new Dictionary<int, GameObject> ();
        int typeId = 1;
        foreach (GameObject go in skillEffect2Prefabs) {
            skillEffect2PrefabMap.Add(typeId++, go);
        }
    }

    /// <summary>
    /// Builds the react data and shows the skill name panel, then dispatches on type. A type
    /// matching no branch shows the name panel but starts no coroutine.
    /// </summary>
    public void UseSkill(GeneralSkill gs)
    {
        GeneralReact gr = GetGRBySkill (gs);
        SkillNameEffectPanel snep = FindObjectOfType(typeof(SkillNameEffectPanel)) as SkillNameEffectPanel;
        snep.Init (gr);
        if (gr.type == PVEGeneralReactEffect.ARMY_ATTACK_TYPE || gr.type == PVEGeneralReactEffect.ARMY_DEFENCE_TYPE
            || gr.type == PVEGeneralReactEffect.ARMY_MOVESPEED_TYPE)
        {
            //三种技能加成 作用于自己
            StartCoroutine ( SelfEffect (gr) );
        } else if (gr.type == PVEGeneralReactEffect.ARMY_RECOVERLIFE_TYPE)
        {
            //恢复生命 作用于自己
            StartCoroutine ( SelfRecoverLife (gr) );
        } else if (gr.type == PVEGeneralReactEffect.ARMY_REDUCESPEED_TYPE)
        {
            //减敌人速度 作用于敌人
            StartCoroutine ( TargetEffect (gr) );
        } else if (gr.type == PVEGeneralReactEffect.ARMY_REDUCEBLOOD_TYPE){
            //扣血 作用于单位
            StartCoroutine (TargetBlood(gr));
        }
    }

    /// <summary>
    /// Copies only the fields each type uses, and duration-based types get an absolute end time.
    /// Example: curTime 100, duration 8 and cooldown 20 give effectEndTime 108 and cdEndTime 120.
    /// Reduce-blood and recover-life reacts get no effectEndTime, and every type, known or not,
    /// gets cdEndTime.
    /// </summary>
    private GeneralReact GetGRBySkill(GeneralSkill gs)
    {
        GeneralReact gr = new GeneralReact ();
        gr.generalId = gs.generalId;
        gr.type = gs.type;
        gr.id = gs.Id;
        switch (gr.type) {
        case PVEGeneralReactEffect.ARMY_REDUCEBLOOD_TYPE:
            gr.minDamage = gs.mindam;
            break;
        case PVEGeneralReactEffect.ARMY_DEFENCE_TYPE:
            gr.defencePer = gs.defbon;
            gr.effectEndTime = UserManager.curTime + gs.duration;
            break;
        case PVEGeneralReactEffect.ARMY_MOVESPEED_TYPE:
            gr.moveSpeedPer = gs.spebon;
            gr.effectEndTime = UserManager.curTime + gs.duration;
            break;
        case PVEGeneralReactEffect.ARMY_ATTACK_TYPE:
            gr.attackPer = gs.attbon;
            gr.effectEndTime = UserManager.curTime + gs.duration;
            break;
        case PVEGeneralReactEffect.ARMY_REDUCESPEED_TYPE:
            // The slow reuses moveSpeedPer; the tip in TargetEffect prints its absolute value
            // times 100.
            gr.moveSpeedPer = gs.spebon;
            gr.effectEndTime = UserManager.curTime + gs.duration;
            break;
        case PVEGeneralReactEffect.ARMY_RECOVERLIFE_TYPE:
            gr.recoverPer = gs.reshea;
            break;
        default:
            break;
        }
        gr.cdEndTime = UserManager.curTime + gs.cooldown;
        return gr;
    }

    //协程
    private IEnumerator SelfEffect(GeneralReact gr)
    {
        PVEPlayer player = battleManager.battle.GetBattlePlayerByGeneralId (gr.generalId);
        //对主帅附加加成效果
        PVEUnitCtrl genArmyCtrl = battleManager.GetPVEUnitById (player.GetArmyByPrototypeId(PVEArmy.ARMY_GENERAL).id);
        // The cast effect and the 1.6-second wait happen only while the caster's general is alive;
        // otherwise the buff applies at once.
        if (genArmyCtrl != null && !genArmyCtrl.Dead) {
            SoundManager.Instance.PlayGenSkill (Vector3.zero, gr.type);
            GameObject fireEff = Instantiate (genFireEffectPrefab) as GameObject;
            fireEff.transform.parent = genArmyCtrl.transform;
            fireEff.transform.localPosition = Vector3.zero;
            Destroy (fireEff, 1f);//1秒的释放效果
            yield return new WaitForSeconds (1.6f);
        }
        // A cast by the local side restarts the cooldown on every button and buffs that side's
        // units. The else branch buffs the other side's units without touching the buttons.
        if (player.Self)
        {
            //设置能量槽CD
            for(int i = 0; i < scrollList.Count; i++)
            {
                GeneralSkillReactCtrl gsCtrl = scrollList.GetItem(i).gameObject.GetComponent<GeneralSkillReactCtrl>();
                gsCtrl.SetBtnState (false);
                gsCtrl.InitTimer (gr.cdEndTime);
            }

            List<PVEArmy> armyList = battleManager.battle.ArmyList;
            foreach(PVEArmy army in armyList)
            {
                PVEUnitCtrl ctrl = battleManager.GetPVEUnitById(army.id);
                if(ctrl == null || ctrl.Dead)
                {
                    continue;
                }
                if(!army.owner.Self)
                {
                    continue;
                }
                // Speed buffs skip these three prototypes; attack and defence buffs still reach
                // them.
                if(gr.type == PVEGeneralReactEffect.ARMY_MOVESPEED_TYPE
                   && (army.prototypeId == PVEArmy.ARMY_HORSE_TRANSPORT || army.prototypeId == PVEArmy.ARMY_GENERAL_CAR_2
                   || army.prototypeId == PVEArmy.ARMY_HERO_DIVINER)){
                    continue;
                }
                // Effect handling is left to ApplyGR. This method adds only the floating tip and
                // the visual effect.
                army.ApplyGR(gr);

                GameObject flyObj = Instantiate( battleManager.flyPickupPrefab[3] ) as GameObject;
                flyObj.transform.position = ctrl.transform.position;
                FlyPickupTipCtrl flyCtrl = flyObj.GetComponent<FlyPickupTipCtrl>();
                flyCtrl.showTime = 3f;
                flyCtrl.speed = 2f;
                string text = string.Empty;
                // Each positive percentage adds its own line. Example: attackPer 0.2 is formatted
                // as 20 into the react.attack.tip text, followed by a newline.
                if(gr.attackPer > 0){
                    text += string.Format(I18NManager.Instance.GetProp("react.attack.tip"), gr.attackPer * 100)+"\n";
                }
                if(gr.defencePer > 0){
                    text += string.Format(I18NManager.Instance.GetProp("react.defence.tip"), gr.defencePer * 100)+"\n";
                }
                if(gr.moveSpeedPer > 0){
                    text += string.Format(I18NManager.Instance.GetProp("react.speed.tip"), gr.moveSpeedPer * 100)+"\n";
                }
                flyCtrl.Init(text);

                GameObject go = Instantiate (skillEffectPrefabMap [gr.type]) as GameObject;
                go.transform.parent = ctrl.transform;
                go.transform.localPosition = Vector3.zero;
                // Lifetime is the time left until effectEndTime; for example, 108 minus a current
                // time of 102 gives 6 seconds.
                double destoryTime = gr.effectEndTime - UserManager.curTime;
                Destroy (go, Convert.ToSingle(destoryTime));
            }
        }
        else
        {
            List<PVEArmy> armyList = battleManager.battle.ArmyList;
            foreach(PVEArmy army in armyList)
            {
                PVEUnitCtrl ctrl = battleManager.GetPVEUnitById(army.id);
                if(ctrl == null || ctrl.Dead)
                {
                    continue;
                }
                // For a caster from the other side, only units not owned by the local side are
                // buffed, and they get no floating tip.
                if(army.owner.Self)
                {
                    continue;
                }
                if(gr.type == PVEGeneralReactEffect.ARMY_MOVESPEED_TYPE
                   && (army.prototypeId == PVEArmy.ARMY_HORSE_TRANSPORT || army.prototypeId == PVEArmy.ARMY_GENERAL_CAR_2
                   || army.prototypeId == PVEArmy.ARMY_HERO_DIVINER)){
                    continue;
                }
                army.ApplyGR(gr);
                GameObject go = Instantiate (skillEffectPrefabMap [gr.type]) as GameObject;
                go.transform.parent = ctrl.transform;
                go.transform.localPosition = Vector3.zero;
                double destoryTime = gr.effectEndTime - UserManager.curTime;
                Destroy (go, Convert.ToSingle(destoryTime));
            }
        }
    }

    //敌我恢复兵力效果
    private IEnumerator SelfRecoverLife(GeneralReact gr)
    {
        PVEPlayer player = battleManager.battle.GetBattlePlayerByGeneralId (gr.generalId);
        //对主帅附加加成效果
        PVEUnitCtrl genArmyCtrl = battleManager.GetPVEUnitById (player.GetArmyByPrototypeId(PVEArmy.ARMY_GENERAL).id);
        if (genArmyCtrl != null && !genArmyCtrl.Dead) {
            SoundManager.Instance.PlayGenSkill (Vector3.zero, gr.type);
            GameObject fireEff = Instantiate (genFireEffectPrefab) as GameObject;
            fireEff.transform.parent = genArmyCtrl.transform;
            fireEff.transform.localPosition = Vector3.zero;
            Destroy (fireEff, 1f);//1秒的释放效果
            yield return new WaitForSeconds (1.6f);
        }
        if (player.Self)
        {
            //设置能量槽CD
            for(int i = 0; i < scrollList.Count; i++)
            {
                GeneralSkillReactCtrl gsCtrl = scrollList.GetItem(i).gameObject.GetComponent<GeneralSkillReactCtrl>();
                gsCtrl.SetBtnState (false);
                gsCtrl.InitTimer (gr.cdEndTime);
            }

            List<PVEArmy> armyList = battleManager.battle.ArmyList;
            foreach(PVEArmy army in armyList)
            {
                PVEUnitCtrl ctrl = battleManager.GetPVEUnitById(army.id);
                if(ctrl == null || ctrl.Dead)
                {
                    continue;
                }

                if(!army.owner.Self)
                {
                    continue;
                }

                // Heals a fraction of the missing health, rounded down and capped at maxHealth.
                // Example: maxHealth 1000, health 600 and recoverPer 0.25 give 400 missing, a heal
                // of 100 and new health 700.
                int die = ctrl.maxHealth - ctrl.health;
                int rcrNum = Mathf.Min(Mathf.FloorToInt(die*gr.recoverPer));
                int newHealth = Mathf.Min(ctrl.maxHealth, (rcrNum+ctrl.health));
                ctrl.SetHealth(newHealth);

                GameObject flyObj = Instantiate( battleManager.flyPickupPrefab[0] ) as GameObject;
                flyObj.transform.position = ctrl.transform.position;
                FlyPickupTipCtrl flyCtrl = flyObj.GetComponent<FlyPickupTipCtrl>();
                flyCtrl.showTime = 3f;
                flyCtrl.speed = 2f;
                string text = string.Empty;
                // The tip shows the army name and the amount actually healed, not a percentage.
                text += string.Format(I18NManager.Instance.GetProp("pve.drop.recoverlife.tip"), army.name, rcrNum);
                flyCtrl.Init(text);

                GameObject go = Instantiate (skillEffectPrefabMap [gr.type]) as GameObject;
                go.transform.parent = ctrl.transform;
                go.transform.localPosition = Vector3.zero;
                // Recover reacts carry no effectEndTime, so the heal effect uses a fixed 5-second
                // lifetime.
                Destroy (go, 5f);
            }

        }
        else
        {
            List<PVEArmy> armyList = battleManager.battle.ArmyList;
            foreach(PVEArmy army in armyList)
            {
                PVEUnitCtrl ctrl = battleManager.GetPVEUnitById(army.id);
                if(ctrl == null || ctrl.Dead)
                {
                    continue;
                }
                if(army.owner.Self)
                {
                    continue;
                }
                // Same heal formula as the local branch, applied to the other side's units without
                // a tip.
                int die = ctrl.maxHealth - ctrl.health;
                int rcrNum = Mathf.Min(Mathf.FloorToInt(die*gr.recoverPer));
                int newHealth = Mathf.Min(ctrl.maxHealth, (rcrNum+ctrl.health));
                ctrl.SetHealth(newHealth);

                GameObject go = Instantiate (skillEffectPrefabMap [gr.type]) as GameObject;
                go.transform.parent = ctrl.transform;
                go.transform.localPosition = Vector3.zero;
                Destroy (go, 5f);
            }
        }
    }

    //减速效果
    private IEnumerator TargetEffect(GeneralReact gr)
    {
        PVEPlayer player = battleManager.battle.GetBattlePlayerByGeneralId (gr.generalId);
        //对主帅附加加成效果
        PVEUnitCtrl genArmyCtrl = battleManager.GetPVEUnitById (player.GetArmyByPrototypeId(PVEArmy.ARMY_GENERAL).id);
        if (genArmyCtrl != null && !genArmyCtrl.Dead) {
            SoundManager.Instance.PlayGenSkill (Vector3.zero, gr.type);
            GameObject fireEff = Instantiate (genFireEffectPrefab) as GameObject;
            fireEff.transform.parent = genArmyCtrl.transform;
            fireEff.transform.localPosition = Vector3.zero;
            Destroy (fireEff, 1f);//1秒的释放效果
            yield return new WaitForSeconds (1.6f);
        }

        // A ray through the centre of the main camera's screen places the slow's ground effect.
        // With no hit the effect is skipped, but the slow is still applied below.
        Camera camera = battleManager.mainCam;
        Ray ray = camera.ScreenPointToRay (new Vector3 (camera.pixelWidth / 2f, camera.pixelHeight / 2f));
        RaycastHit hit;
        if (Physics.Raycast (ray, out hit)) {
            Instantiate(skillEffect2PrefabMap[gr.type], hit.point, Quaternion.identity);
        }

        if (player.Self)
        {
            //设置能量槽CD
            for(int i = 0; i < scrollList.Count; i++)
            {
                GeneralSkillReactCtrl gsCtrl = scrollList.GetItem(i).gameObject.GetComponent<GeneralSkillReactCtrl>();
                gsCtrl.SetBtnState (false);
                gsCtrl.InitTimer (gr.cdEndTime);
            }

            List<PVEArmy> armyList = battleManager.battle.ArmyList;
            foreach(PVEArmy army in armyList)
            {
                PVEUnitCtrl ctrl = battleManager.GetPVEUnitById(army.id);
                if(ctrl == null || ctrl.Dead)
                {
                    continue;
                }

                // Here the local side's cast targets units not owned by the local side, the
                // reverse of SelfEffect.
                if(army.owner.Self)
                {
                    continue;
                }

                // The same three prototypes are exempt from the slow.
                if(gr.type == PVEGeneralReactEffect.ARMY_REDUCESPEED_TYPE
                   && (army.prototypeId == PVEArmy.ARMY_HORSE_TRANSPORT || army.prototypeId == PVEArmy.ARMY_GENERAL_CAR_2
                   || army.prototypeId == PVEArmy.ARMY_HERO_DIVINER)){
                    continue;
                }

                army.ApplyGR(gr);

                GameObject flyObj = Instantiate( battleManager.flyPickupPrefab[3] ) as GameObject;
                flyObj.transform.position = ctrl.transform.position;
                FlyPickupTipCtrl flyCtrl = flyObj.GetComponent<FlyPickupTipCtrl>();
                flyCtrl.showTime = 3f;
                flyCtrl.speed = 2f;
                string text = string.Empty;
                // Example: a moveSpeedPer of -0.3 or 0.3 is shown as 30.
                text += string.Format(I18NManager.Instance.GetProp("react.reducespeed.tip"), Mathf.Abs(gr.moveSpeedPer * 100) )+"\n";
                flyCtrl.Init(text);

                GameObject go = Instantiate (skillEffectPrefabMap [gr.type]) as GameObject;
                go.transform.parent = ctrl.transform;
                go.transform.localPosition = Vector3.zero;
                double destoryTime = gr.effectEndTime - UserManager.curTime;
                Destroy (go, Convert.ToSingle(destoryTime));
            }
        }
        else
        {
            List<PVEArmy> armyList = battleManager.battle.ArmyList;
            foreach(PVEArmy army in armyList)
            {
                PVEUnitCtrl ctrl = battleManager.GetPVEUnitById(army.id);
                if(ctrl == null || ctrl.Dead)
                {
                    continue;
                }
                // A slow cast by the other side lands on the local side's units.
                if(!army.owner.Self)
                {
                    continue;
                }
                if(gr.type == PVEGeneralReactEffect.ARMY_REDUCESPEED_TYPE
                   && (army.prototypeId == PVEArmy.ARMY_HORSE_TRANSPORT || army.prototypeId == PVEArmy.ARMY_GENERAL_CAR_2
                   || army.prototypeId == PVEArmy.ARMY_HERO_DIVINER)){
                    continue;
                }

                army.ApplyGR(gr);

                GameObject go = Instantiate (skillEffectPrefabMap [gr.type]) as GameObject;
                go.transform.parent = ctrl.transform;
                go.transform.localPosition = Vector3.zero;
                double destoryTime = gr.effectEndTime - UserManager.curTime;
                Destroy (go, Convert.ToSingle(destoryTime));
            }
        }
    }

    //扣血
    private IEnumerator TargetBlood(GeneralReact gr)
    {
        PVEPlayer player = battleManager.battle.GetBattlePlayerByGeneralId (gr.generalId);
        //对主帅附加加成效果
        PVEUnitCtrl genArmyCtrl = battleManager.GetPVEUnitById (player.GetArmyByPrototypeId(PVEArmy.ARMY_GENERAL).id);
        if (genArmyCtrl != null && !genArmyCtrl.Dead) {
            SoundManager.Instance.PlayGenSkill (Vector3.zero, gr.type);
            GameObject fireEff = Instantiate (genFireEffectPrefab) as GameObject;
            fireEff.transform.parent = genArmyCtrl.transform;
            fireEff.transform.localPosition = Vector3.zero;
            Destroy (fireEff, 1f);//1秒的释放效果
            yield return new WaitForSeconds (1.6f);
        }

        // The target effect needs only the general's controller, not a living general, so it still
        // spawns when the cast effect was skipped.
        if (genArmyCtrl != null) {
            Instantiate(skillEffect2PrefabMap[gr.type], genArmyCtrl.transform.position, Quaternion.identity);
        }

        if (player.Self)
        {
            //设置能量槽CD
            for(int i = 0; i < scrollList.Count; i++)
            {
                GeneralSkillReactCtrl gsCtrl = scrollList.GetItem(i).gameObject.GetComponent<GeneralSkillReactCtrl>();
                gsCtrl.SetBtnState (false);
                gsCtrl.InitTimer (gr.cdEndTime);
            }

            List<PVEArmy> armyList = battleManager.battle.ArmyList;
            foreach(PVEArmy army in armyList)
            {
                PVEUnitCtrl ctrl = battleManager.GetPVEUnitById(army.id);
                if(ctrl == null || ctrl.Dead)
                {
                    continue;
                }

                if(army.owner.Self)
                {
                    continue;
                }

                // Whether each enemy is actually in range and takes damage is decided per unit
                // inside DoHitArmy.
                DoHitArmy(player, ctrl, gr);
            }
        }
        else
        {
            List<PVEArmy> armyList = battleManager.battle.ArmyList;
            foreach(PVEArmy army in armyList)
            {
                PVEUnitCtrl ctrl = battleManager.GetPVEUnitById(army.id);
                if(ctrl == null || ctrl.Dead)
                {
                    continue;
                }

                if(!army.owner.Self)
                {
                    continue;
                }

                DoHitArmy(player, ctrl, gr);
            }
        }
    }

    /// <summary>
    /// Looks up the caster's general again for each target and takes the range from the skill whose
    /// Id matches gr.id; the last match wins. It returns without damage when no skill matches or
    /// the range is zero or less. Distance is measured with height ignored. Example: general at
    /// (0,5,0) and target at (3,0,4) are 5 apart, a hit when attran is at least 5.
    /// </summary>
    private void DoHitArmy(PVEPlayer player, PVEUnitCtrl ctrl, GeneralReact gr)
    {
        PVEUnitCtrl genArmyCtrl = battleManager.GetPVEUnitById (player.GetArmyByPrototypeId(PVEArmy.ARMY_GENERAL).id);
        if (genArmyCtrl == null)
        {
            return;
        }
        //查询技能的攻击范围
        float attRan = 0;

        GeneralSkill[] genSkills = player.general.GenSkills;
        foreach (GeneralSkill gs in genSkills) {
            if (gs.Id == gr.id) {
                attRan = gs.attran;
            }
        }

        if (attRan <= 0) {
            return;
        }
        //判断敌方角色是否在作用范围
        Vector3 dis = genArmyCtrl.transform.position - ctrl.transform.position;
        dis.y = 0;
        float dd = dis.magnitude;
        if (dd > attRan) {
            return;
        }

        // Damage is the general's Attack result against this target scaled by minDamage and
        // truncated toward zero. Example: 120 times 1.5 gives 180.
        int damage = (int)(genArmyCtrl.Attack(ctrl) * gr.minDamage);
        ctrl.OnDamage (genArmyCtrl, damage);

        // The explosion is pooled through Spawner rather than instantiated directly, and it
        // appears only on units that actually took damage.
        Spawner.Instance.Spawn(fireExplosionPrefab, ctrl.damagePoint.position, Quaternion.identity ); 
    }
}
