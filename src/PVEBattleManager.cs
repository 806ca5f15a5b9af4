/*
 * Runs one PVE battle scene from loading to the result. Start registers response and HTTP-close
 * listeners on the shared client, then requests the battle by the static battleId. OnResponse
 * routes each reply by command number. The battle-info reply builds a PVEBattle, records the
 * server clocks and runs InitBattle, which sets up panels, walls and unit controllers and starts
 * CameraSlide. CameraSlide ends in OnStart, which switches to Running; while running, Update
 * counts elapsedTime and periodically syncs the player's armies. OnFinish posts the result, and
 * the report panel's callback chooses the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using SelveLix.Data;
using SelveLix;
using UnityEngine;
using System;

public class PVEBattleManager : MonoBehaviour
{
    /// <summary>
    /// Signature of OnBattleChanged, which InitBattle, OnStart and OnFinish raise right after
    /// changing state.
    /// </summary>
    public delegate void BattleChangedDeleage();
    /// <summary>
    /// InitBattle reads this: when it is 6 the goal panel is hidden instead of initialized.
    /// </summary>
    public static int expType;

    /// <summary>
    /// InitBattle sets Start, OnStart sets Running and OnFinish sets Finished; only Running
    /// advances elapsedTime and triggers syncs, and OnSwitchBattle freezes Time.timeScale only for
    /// Pause.
    /// </summary>
    public enum State
    {
        Waiting = 0,
        Start = 1,
        Running = 2,
        Pause = 3,
        Finished = 4,
    }

    /// <summary>
    /// Lock id passed with every sync request; OnHttpEnd compares the id of each closed HTTP call
    /// with it to detect the end of a sync.
    /// </summary>
    private int syncLocker = -10000;
    /// <summary>
    /// Seconds between the end of one sync and the start of the next; OnStart and OnSyncBattleEnd
    /// add it to Time.time.
    /// </summary>
    public float syncDuration = 10.0f;
    public GameObject[] flyPickupPrefab;
    public GameObject[] lifebarPrefabs;
    public GameObject[] militaryMedalPrefabs;
    public GameObject leaveWarBtn;
    public GameObject fingerAniGuidePrefab;
    public GameObject dragCamGuidePrefab;
    public Camera mainCam;
    public Camera uiCamera;
    public Dictionary<int, GameObject> armyDiePrefabMap;
    public Dictionary<int, GameObject> armyBlueDiePrefabMap;
    /// <summary>
    /// Built in Start from militaryMedalPrefabs; DropMilitaryMedal indexes it with the type
    /// returned by battle.GetMedalType.
    /// </summary>
    public Dictionary<int, GameObject> militaryMedalPrefabMap;
    /// <summary>
    /// Built in Start from lifebarPrefabs; GetLifebarPrefab indexes it with 1 or 2, so both keys
    /// must exist.
    /// </summary>
    public Dictionary<int, GameObject> lifebarMap;
    private PVEGeneralSkillPanelCtrl skillPanelCtrl;
    private PVEBattleTimeCtrl battleTimeCtrl;
    /// <summary>
    /// Set per platform in OnReportCallBack just before the matching check coroutine reads it.
    /// </summary>
    private string videoPath = string.Empty;
    /// <summary>
    /// Read in Start and sent as the bid of the battle-info request.
    /// </summary>
    public static long battleId = -1;
    public static long scene = 1;
    private NetClient client;
    private bool inited = false;

    public PVEBattle battle;
    /// <summary>
    /// Grows only while Running, using Time.deltaTime, so time spent in Start, Pause or Finished is
    /// not counted.
    /// </summary>
    public float elapsedTime;
    public State state;
    /// <summary>
    /// Rebuilt by InitAllArmys in ArmyList order; GetPVEUnitById searches it linearly.
    /// </summary>
    public List<PVEUnitCtrl> battleUnits;
    public float nextSyncBattleTime;

    /// <summary>
    /// Set before SyncBattle and cleared only when OnHttpEnd sees syncLocker, so at most one sync
    /// is in flight; if that close event never arrives, no further sync is sent.
    /// </summary>
    private bool battleSyncing;
    public BattleChangedDeleage OnBattleChanged;

    public PVEBattleManager()
    {
    }

    private void Awake()
    {
        // Subscribing in Awake attaches OnSwitchBattle before Start can lead to InitBattle raising
        // OnBattleChanged.
        OnBattleChanged += OnSwitchBattle;
    }

    /// <summary>
    /// Prefab maps and listeners are set up before LoadBattleInfo, because the reply comes through
    /// OnResponse and leads to InitBattle, whose units fetch life bars from lifebarMap.
    /// </summary>
    private void Start()
    {
        mainCam.backgroundColor = Color.black;
        militaryMedalPrefabMap = Util.ConvertMap(militaryMedalPrefabs);
        lifebarMap = Util.ConvertMap(lifebarPrefabs);
        // The leave button opens a confirm box through OnLeaveWarPressed; the confirmed choice is
        // handled in OnLeaveWar.
        GameObject leaveWar = (GameObject)Instantiate(leaveWarBtn);
        leaveWar.GetComponent<UIButton>().Text = I18NManager.Instance.GetProp("war.leave.pve.title");
        leaveWar.GetComponent<UIButton>().SetValueChangedDelegate(OnLeaveWarPressed);
        client = SelveLixManager.Instance.Client;
        client.AddResponseListener(OnResponse);
        client.AddHttpCloseListener(OnHttpEnd);

		TimeManager.Instance.Init();
        
        LoadBattleInfo(battleId);
    }

    /// <summary>
    /// Only the close listener is removed here; the response listener added in Start is removed in
    /// OnDestroy.
    /// </summary>
    private void OnDisable()
    {
        client.RemoveHttpCloseListener(OnHttpEnd);
    }

    private void OnDestroy()
    {
        client.RemoveResponseListener(OnResponse);
    }

    /// <summary>
    /// Example: with syncDuration 10 and OnStart at Time.time 3, the first sync goes out on the
    /// first frame after 13, and the next is scheduled 10 s after that request closes, not 10 s
    /// after it was sent.
    /// </summary>
    private void Update()
    {
        if (state == State.Running)
        {
            elapsedTime += Time.deltaTime;
        }

        if (state == State.Running && Time.time > nextSyncBattleTime && ! battleSyncing)
        {
            battleSyncing = true;
            SyncBattle();
        }
    }

    /// <summary>
    /// Runs once the battle-info reply is parsed. battle is assigned first because every later step
    /// reads it. Skill and timer setup are wrapped so a failure is only logged and the rest
    /// continues. The state becomes Start here, and Running only when CameraSlide reaches OnStart.
    /// </summary>
    private void InitBattle(PVEBattle bat)
    {
        battle = bat;
        BattleTitleCtrl battleTitle = FindObjectOfType(typeof(BattleTitleCtrl)) as BattleTitleCtrl;
        battleTitle.FlushContent(battle.Offense.general, battle.Defense.general, battle.Offense.name, battle.Defense.name);


        InitWallStyle();

        skillPanelCtrl = FindObjectOfType(typeof(PVEGeneralSkillPanelCtrl)) as PVEGeneralSkillPanelCtrl;
        try
        {
            // With no general skills the panel stays uninitialized; an exception here, such as a
            // missing panel object, is logged and setup continues.
            if (battle.Self.general.GenSkills.Length > 0)
            {
                skillPanelCtrl.Init();
            }
        }
        catch (Exception e)
        {
            Debug.Log("Error!!!>>>Class PVEBattleManager function InitBattle line 117." + e.ToString());
        }

        battleTimeCtrl = FindObjectOfType(typeof(PVEBattleTimeCtrl)) as PVEBattleTimeCtrl;
        // The timer panel is set up only for battles with a positive maxElapsed.
        if (battle.maxElapsed > 0f)
        {
            try
            {
                battleTimeCtrl.Init();
            }
            catch (Exception e)
            {
                Debug.Log("Error!!!>>>Class PVEBattleManager function InitBattle line 127." + e.ToString());
            }
        }

        PVEGoalPanelCtrl goalPanel = FindObjectOfType(typeof(PVEGoalPanelCtrl)) as PVEGoalPanelCtrl;
        if (expType != 6)
        {
            goalPanel.Init();
        }
        else
        {
            goalPanel.gameObject.SetActiveRecursively(false);
        }

        // Units are created before BehaviorCtrl receives the battle's action groups.
        InitAllArmys();

        BehaviorCtrl bc = FindObjectOfType(typeof(BehaviorCtrl)) as BehaviorCtrl;
        bc.Init(battle.actGroup);
        // OnBattleChanged runs OnSwitchBattle, which sets timeScale to 1 for the Start state.
        state = State.Start;
        OnBattleChanged();


        StartCoroutine(CameraSlide());
    }

    /// <summary>
    /// Called at the end of CameraSlide. Schedules the first sync one syncDuration ahead,
    /// initializes the pinch camera after the intro, then sets Running so Update starts counting
    /// time.
    /// </summary>
    public void OnStart()
    {
        nextSyncBattleTime = Time.time + syncDuration;
        
        PinchCamera pc = FindObjectOfType(typeof(PinchCamera)) as PinchCamera;
        pc.Init();
        
        state = State.Running;
        OnBattleChanged();
    }

    /// <summary>
    /// Finished is set first so Update stops counting and syncing; EndBattle then posts the result
    /// after a one-second delay.
    /// </summary>
    public void OnFinish()
    {
        state = State.Finished;
        OnBattleChanged();
        skillPanelCtrl.DisableSkill();
        Debug.Log("battle end ");
        StartCoroutine(EndBattle());
    }

    private void OnLeaveWarPressed(IUIObject obj)
    {
        ConfirmBoxCtrl confirmBoxCtrl =
            FindObjectOfType(typeof(ConfirmBoxCtrl)) as ConfirmBoxCtrl;
        confirmBoxCtrl.OpenSelf(this, OnLeaveWar, null,
            ConfirmBoxCtrl.CreateSelfArgs(null, I18NManager.Instance.GetProp("war.leave.tip")));
    }

    /// <summary>
    /// Confirm-box callback. Command 2 marks the battle lost and finishes it, command 1 only closes
    /// the box, and command 3 or any other value leaves both out flags false.
    /// </summary>
    public void OnLeaveWar(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        destoryCallBack = false;
        closePanel = false;

        switch (callBackCMD)
        {
            case 2:
                battle.playerPass = false;
                OnFinish();
                destoryCallBack = true;
                closePanel = true;
                break;
            case 1:
                destoryCallBack = true;
                closePanel = true;
                break;
            case 3:
                break;
        }
    }

    private void OnSwitchBattle()
    {
        // Any state other than Pause restores timeScale 1, so starting or finishing always
        // unfreezes the game.
        Time.timeScale = state == State.Pause ? 0 : 1; 
    }

    /// <summary>
    /// Stops the looping battle audio on this object's source and plays the win or loss sound, then
    /// waits one second of scaled time before SendBattleResult.
    /// </summary>
    private IEnumerator EndBattle()
    {
        audio.Stop();
        audio.loop = false;
        SoundManager.Instance.PlayBattleFinish(audio, battle.playerPass);

        if (battle.playerPass)
        {
            GameCenterAchievement(battle.mapIndex);
        }

        yield return new WaitForSeconds(1f);
        SendBattleResult();
    }

    private void GameCenterAchievement(long mapIndex)
    {
    }

    /// <summary>
    /// 镜头转移
    /// </summary>
    private IEnumerator CameraSlide()
    {
        // Plays the intro camera clip, if there is one, before the battle starts; every path hides
        // the loading panel and ends in OnStart.
        Animation ani = mainCam.GetComponent<Animation>();
        if (ani != null)
        {
            string type = Convert.ToString(battle.Self.expType);
            if (battle.mapIndex == 1)
            {
                type = "lv1";
            }

            // Example: sceneId 3 and expType 2 on an iPad give war3_p2_ipad; on map 1 the same
            // case gives war3_plv1_ipad.
            string aniName = string.Format("war{0}_p{1}", battle.sceneId, type);
            string suffix = string.Empty;
            // 判断是否为ipad
            if (SystemInfo.deviceModel.ToLower().IndexOf("ipad") != -1)
            {
                suffix = "_ipad";
            }
            
            aniName += suffix;
            // A missing clip only logs a warning and hides the loading panel, so the battle starts
            // without the flyover.
            if (ani.GetClip(aniName) == null)
            {
                Debug.LogWarning("ani not found " + aniName);
                LevelLoadCtrl.Instance.HidePanel();
            }
            else
            {
                ani.Play(aniName);
                // The short wait lets the clip start before the loading panel is hidden.
                yield return new WaitForSeconds(0.001f);
                LevelLoadCtrl.Instance.HidePanel();
                // Rounded to whole seconds: a 2.4 s clip waits 2 s and a 2.6 s clip waits 3 s.
                int time = Mathf.RoundToInt(ani[aniName].length);
                yield return new WaitForSeconds(time);
            }
        }
        else
        {
            LevelLoadCtrl.Instance.HidePanel();
        }

        if (battle.mapIndex == 1)
        {
            PVEFingerHelpCtrl fingerHelpCtrl =
                FindObjectOfType(typeof(PVEFingerHelpCtrl)) as PVEFingerHelpCtrl;
            fingerHelpCtrl.ShowPanel();
            // The tutorial guides show only while the guide key exists; the finger animation gets
            // 3 s before the camera-drag guide appears.
            if (PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.undo_war_guide")))
            {
                if (fingerAniGuidePrefab != null)
                {
                    Instantiate(fingerAniGuidePrefab);
                    yield return new WaitForSeconds(3f);
                }

                if (dragCamGuidePrefab != null)
                {
                    Instantiate(dragCamGuidePrefab);
                }
            }
        }

        OnStart();

        yield return null;
    }

    private void InitWallStyle()
    {
        // Walls are added only for a positive defender wallLevel.
        int wallLevel = battle.Defense.wallLevel;
        if (wallLevel <= 0)
        {
            return;
        }

        // The style prefab looked up with id 12 at this level is parented under pos_chengqiang,
        // and its local transform is reset so it sits exactly at that anchor.
        Transform parent = GameObject.Find("pos_chengqiang").transform;
        CityStyleCtrl cityStyle = FindObjectOfType(typeof(CityStyleCtrl)) as CityStyleCtrl;
        string name = "style.wall";
        GameObject citywall = cityStyle.GetCityStylePrefabByIdAndLevel(12, wallLevel);
        GameObject stylePrefab = (GameObject)Instantiate(citywall);
        stylePrefab.name = name;

        stylePrefab.transform.parent = parent;
        stylePrefab.transform.localPosition = Vector3.zero;
        stylePrefab.transform.localRotation = Quaternion.identity;
        stylePrefab.transform.localScale = Vector3.one;
    }

    #region ARMY
    /// <summary>
    /// Two passes: all units are registered first, because IgnoreCollision finds peers through
    /// GetPVEUnitById and would miss units not yet in battleUnits.
    /// </summary>
    private void InitAllArmys()
    {
        battleUnits = new List<PVEUnitCtrl>();
        foreach (PVEArmy armyInfo in battle.ArmyList)
        {
            PVEUnitCtrl unitCtrl = CreatePVEUnit(armyInfo);
            unitCtrl.Init(armyInfo);
            battleUnits.Add(unitCtrl);
        }

        foreach (PVEArmy armyInfo in battle.ArmyList)
        {
            PVEUnitCtrl armyCtrl = GetPVEUnitById(armyInfo.id);
            if (armyCtrl != null)
            {
                IgnoreCollision(armyCtrl);
            }
        }
    }

    /// <summary>
    /// Turns off physics contact between the given unit and every other living unit in ArmyList;
    /// dead units and ids without a controller are skipped.
    /// </summary>
    public void IgnoreCollision(PVEUnitCtrl unitCtrl)
    {
        foreach (PVEArmy armyInfo in battle.ArmyList)
        {
            PVEUnitCtrl armyCtrl = GetPVEUnitById(armyInfo.id);
            if (armyCtrl != null && !armyCtrl.Dead && armyCtrl != unitCtrl)
            {
                Physics.IgnoreCollision(armyCtrl.collider, unitCtrl.collider);
            }
        }
    }

    public PVEUnitCtrl CreatePVEUnit(PVEArmy unit)
    {
        Debug.Log("units " + unit.id + "/" + unit.name + "/" + unit.prototypeId + "/"  + unit.model);
        GameObject obj = (GameObject)Instantiate(LoadUnitPrefab(unit, unit.owner.Self));
        // Enemy units get the "army" tag unless their name starts with "timer".
        if ( ! unit.owner.Self && ! unit.name.StartsWith("timer"))
        {
            obj.gameObject.tag = "army";
        }

        // Prototypes 9, 11 and 12 get no group controller, so their prefab must already carry the
        // PVEUnitCtrl that is returned below; other units get a player or AI group controller.
        if (unit.prototypeId == 9 || unit.prototypeId == 11 || unit.prototypeId == 12)
        {
        }
        else if (unit.owner.Self)
        {
            obj.AddComponent<PVEGroupPlayerUnitCtrl>();
        }
        else
        {
            obj.AddComponent<PVEGroupAIUnitCtrl>();
        }

        return obj.GetComponent<PVEUnitCtrl>();
    }

    public GameObject LoadUnitPrefab(PVEArmy unit, bool self)
    {
        int prefabId = GetUnitPrefabId(unit);
        // Example: model 5 loads prefab/pve_units/army_group_5 for the player's units and the blue
        // subfolder version for others.
        string path = "prefab/pve_units/army_group_" + prefabId;
        if (! self)
        {
            path = "prefab/pve_units/blue/army_group_" + prefabId;
        }

        GameObject go = (GameObject)Resources.Load(path);
        return go;
    }

    public GameObject LoadUnitDiePrefab(PVEArmy unit, bool self)
    {
        int prefabId = GetUnitPrefabId(unit);
        // Same naming as LoadUnitPrefab, under prefab/units_die, with the blue subfolder for
        // non-player sides.
        string path = "prefab/units_die/armyPrefab_die_" + prefabId;
        if( ! self)
        {
            path = "prefab/units_die/blue/armyPrefab_die_" + prefabId;
        }
        GameObject go = (GameObject)Resources.Load(path);
        return go;
    }

    public PVEUnitCtrl GetPVEUnitById(long armyId)
    {
        // Returns the first unit whose id matches, or null.
        foreach (PVEUnitCtrl item in battleUnits)
        {
            if (item.unitInfo.id == armyId)
            {
                return item;
            }
        }
        return null;
    }

    public int GetUnitPrefabId(PVEArmy unit)
    {
        int prefabId = unit.model;
        return prefabId;
    }

    public GameObject GetLifebarPrefab(PVEArmy army)
    {
        int lifebarId = 1;

        // Prototype 10 uses life bar 2; every other prototype uses life bar 1.
        if (army.prototypeId == 10)
        {
            lifebarId = 2;
        }
        return lifebarMap[lifebarId];
    }
    #endregion

    #region SYNC DATA

    private void LoadBattleInfo(long id)
    {
        // Request 802; OnResponse passes its reply to LoadBattleInfo_Itnl.
        UJObject param = UJObject.NewInstance();
        param.PutLong("bid", id);
        Debug.Log("LoadBattleInfo : run : " + id);
        client.SendRequest(802, param, false);
    }

    /// <summary>
    /// Posts the outcome as request 903; the reply goes to SendBattleResult_Intl, which opens the
    /// battle report.
    /// </summary>
    private void SendBattleResult()
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("bid", battle.battleId);
        param.PutInt("bmode", battle.bmode);
        param.PutUtfString("dbid", battle.dbid);
        PVEPlayer player = battle.Self;
        param.PutLong("scid", player.id);
        param.PutLong("scgid", player.general.AttData.Id);
        param.PutInt("extrexp", battle.militaryMedal);
        // A null medalArray is sent as an empty array.
        if (battle.medalArray == null)
        {
            param.PutUJArray("exparray", UJArray.NewInstance());
        }
        else
        {
            param.PutUJArray("exparray", battle.medalArray);
        }

        // Estimated server time: the server millisecond clock at load plus the local milliseconds
        // since then. Example: server 5,000,000, local 1,000 at load and 61,000 now give
        // 5,060,000.
        long timestamp = Util.currentTimeMillis() - UserManager.startPVEMsTime + UserManager.curMsTime;
        param.PutLong("svrmstime", timestamp);

        // Reward ids are sent only on a win, each followed by a comma: ids 7 and 9 give "7,9,",
        // and an empty list gives an empty string.
        if (battle.playerPass)
        {
            string extrReward = string.Empty;
            foreach (long id in battle.rewardIdList)
            {
                extrReward += id + ",";
            }
            param.PutUtfString("extrreward", extrReward);
            Debug.Log("extra rewards " + extrReward);
        }

        PVEPlayer enemy = battle.GetPlayerByType(PVEArmy.CAMP_NPC);
        param.PutLong("ecid", enemy.id);
        // Example: player 100 and enemy 200 give "100-1,200-2" on a win and "100-2,200-1" on a
        // loss.
        string result = player.id + "-" + (battle.playerPass ? 1 : 2) + "," + enemy.id + "-" + (battle.playerPass ? 2 : 1);
        param.PutUtfString("result", result);
        UJArray selfArmys = UJArray.NewInstance();
        foreach (PVEArmy army in player.armyList)
        {
            selfArmys.AddUJObject(army.ToUJObject());
        }
        param.PutUJArray("sadata", selfArmys);
        UJArray enemyArmys = UJArray.NewInstance();
        foreach (PVEArmy army in enemy.armyList)
        {
            enemyArmys.AddUJObject(army.ToUJObject());
        }
        param.PutUJArray("eadata", enemyArmys);
        param.PutInt("hardlevel", PVEMapManager.PVEType);
        client.SendRequest(903, param);
    }

    private void LoadDropList()
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("bid", battle.battleId);
        client.SendRequest(818, param, false);
    }

    private void SendTriggerChest(int id, long aid)
    {
        UJObject param = UJObject.NewInstance();
        param.PutInt("id", id);
        param.PutLong("bid", battle.battleId);
        param.PutLong("aid", aid);
        client.SendRequest(821, param, false);
    }

    /// <summary>
    /// Sends only the player's own armies as request 829 with syncLocker as the lock id; the next
    /// sync is scheduled from OnHttpEnd, not from the reply.
    /// </summary>
    private void SyncBattle()
    {
        UJObject param = UJObject.NewInstance();
        PVEPlayer player = battle.Self;
        UJArray datas = UJArray.NewInstance();
        foreach (PVEArmy army in player.armyList)
        {
            datas.AddUJObject(army.ToUJObject());
        }
        param.PutUJArray("data", datas);
        client.SendRequest(null, 829, param, false, syncLocker);

    }

    /// <summary>
    /// Called for every closed HTTP request; only the one carrying syncLocker ends a sync.
    /// </summary>
    private void OnHttpEnd(int lk)
    {
        if(lk == syncLocker)
            OnSyncBattleEnd();
    }

    private void OnSyncBattleEnd()
    {
        battleSyncing = false;
        nextSyncBattleTime = Time.time + syncDuration;
        Debug.Log("pve sync ok, next sync time " + nextSyncBattleTime);
    }

    private void OnResponse(int cmd, UJObject param)
    {
        // A null payload only shows an error tip; for a battle-info reply this means InitBattle
        // never runs.
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error. Class PVEBattleManager.cmd:" + cmd);
            return;
        }

        if (cmd == 802)
        {
            LoadBattleInfo_Itnl(param);
        }
        else if (cmd == 903)
        {
            SendBattleResult_Intl(param);
        }
        else if (cmd == 818)
        {
            LoadDropList_Itnl(param);
        }
        else if (cmd == 821)
        {
            SendTriggerChest_Itnl(param);
        }
        else if (cmd == 829)
        {
            SyncBattle_Itnl(param);
        }
    }

    /// <summary>
    /// A state other than 1 shows the server message, and closing it returns to the main city. On
    /// success, the server second and millisecond clocks are stored along with the local time of
    /// receipt, which SendBattleResult uses to estimate server time.
    /// </summary>
    private void LoadBattleInfo_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            try
            {
                TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), OnJoinBattleFaild, null);
                
            }
            catch (System.Exception e)
            {
                Debug.Log("Error!!!>>>Class PVEBattleManager function:LoadBattleInfo" + e.ToString());
            }
            return;
        }
        PVEBattle bat = new PVEBattle();
        bat.LoadFromUJObject(param);
        double curTime = Convert.ToDouble(param.GetLong("svrtime"));
        long svrmstime = param.GetLong("svrmstime");
        UserManager.curTime = curTime;
        UserManager.curMsTime = svrmstime;
        UserManager.startPVEMsTime = Util.currentTimeMillis();

        InitBattle(bat);
    }

    private void OnJoinBattleFaild(object sender , ChangeUIEventArgs args){
        StartCoroutine(Util.LoadScene((int)SceneType.MainCity));
    }

    /// <summary>
    /// On success, opens the battle report for the returned report id, with OnReportCallBack
    /// handling how it closes.
    /// </summary>
    private void SendBattleResult_Intl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        long rid = param.GetLong("rid");
        BattleReportV2Ctrl battleReportCtrl =
            FindObjectOfType(typeof(BattleReportV2Ctrl)) as BattleReportV2Ctrl;
        battleReportCtrl.ShowPanel(this, OnReportCallBack, rid, new ChangeUIEventArgs());
    }

    /// <summary>
    /// Command 1: outside map 1, return to the main city. On map 1 with the guide key set, a loss
    /// goes to the level-up guide and a win tries the trailer video. On map 1 without the key,
    /// return to the main city.
    /// </summary>
    private void OnReportCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        destoryCallBack = false;
        closePanel = false;

        switch (callBackCMD)
        {
            case 1:
                BattleReport battleReport = args.Data as BattleReport;
                destoryCallBack = true;
                closePanel = true;
                if (battle.mapIndex != 1)
                {
                    StartCoroutine(Util.LoadScene((int)SceneType.MainCity));
                    break;
                }

                if (PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.undo_war_guide")))
                {
                    if (battleReport.result != 1)
                    {
                        StartCoroutine(Util.LoadScene((int)SceneType.LvUpGuide));
                        break;
                    }
                    
                    // Each platform has its own video path and check coroutine, started by name;
                    // both outcomes end by loading the main city.
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        videoPath = Application.dataPath + "/Raw/war_trailer.mp4";
                        StartCoroutine("checkVideoIOS");
                    }
                    else if (Application.platform == RuntimePlatform.Android)
                    {
                        videoPath = Application.streamingAssetsPath + "/war_trailer.mp4";
                        StartCoroutine("checkVideoAndroid");
                    }
                    else
                    {
                        videoPath = Application.dataPath + "/StreamingAssets/war_trailer.mp4";
                        StartCoroutine("checkVideoOther");
                    }
                    break;
                }

                StartCoroutine(Util.LoadScene((int)SceneType.MainCity));
                break;
            case 2:
                break;
        }
    }

    private void playVideo()
    {
        Debug.Log("Video resource exists! prepare to play...");
        // Input is locked around full-screen playback. The guide key is deleted afterwards so
        // later map-1 battles skip the guides and the trailer.
        UIManager.instance.LockInput();
        audio.Stop();
        Handheld.PlayFullScreenMovie("war_trailer.mp4", Color.black, FullScreenMovieControlMode.Hidden,
            FullScreenMovieScalingMode.AspectFill);
        UIManager.instance.UnlockInput();
        PlayerPrefs.DeleteKey(Util.GetPrefKey("uid-{0}.undo_war_guide"));
        StartCoroutine(Util.LoadScene((int)SceneType.MainCity));
        Debug.Log("Video play completed...");
    }

    private void continueWithoutVideo()
    {
        Debug.LogError("Video resource not exists!");
        // The guide key is cleared even when the video is missing, so the trailer is tried only
        // once.
        PlayerPrefs.DeleteKey(Util.GetPrefKey("uid-{0}.undo_war_guide"));
        StartCoroutine(Util.LoadScene((int)SceneType.MainCity));
    }

    /// <summary>
    /// iOS平台检查视频资源是否存在
    /// </summary>
    private IEnumerator checkVideoIOS()
    {
        if (System.IO.File.Exists(videoPath))
        {
            playVideo();
        }
        else
        {
            continueWithoutVideo();
        }
        yield return null;
    }

    /// <summary>
    /// Android平台检查资源是否存在
    /// </summary>
    private IEnumerator checkVideoAndroid()
    {
        // Android streaming assets are read through WWW rather than File.Exists; any non-null
        // error counts as a missing video.
        WWW www = new WWW(videoPath);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error.ToString());
            continueWithoutVideo();
        }
        else
        {
            playVideo();
        }
        yield return null;
    }

    /// <summary>
    /// 在其他平台检查资源
    /// </summary>
    private IEnumerator checkVideoOther()
    {
        if (System.IO.File.Exists(videoPath))
        {
            playVideo();
        }
        else
        {
            continueWithoutVideo();
        }
        yield return null;
    }


    private void SyncBattle_Itnl(UJObject param)
    {
        // Only logs; the end of a sync is detected in OnHttpEnd.
        Debug.Log("recv sycn result.");
    }

    private void LoadDropList_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            Debug.LogWarning("LoadDropList_Itnl ST: " + state);
            return;
        }

        UJArray items = param.GetUJArray("arr");
        if (items != null && items.Size() > 0)
        {
            int size = items.Size();
            List<DropItem> arr = new List<DropItem>();
            for (int i = 0; i < size; i++)
            {
                UJObject itemUjObj = items.GetUJObject(i);
                DropItem item = null;
                // tempid 1 to 4 selects the drop item class; items with any other id are skipped.
                int tempId = itemUjObj.GetInt("tempid");
                if (tempId == 1)
                {
                    item = new ChestDropItem();
                }
                else if (tempId == 2)
                {
                    item = new RecoverLifeItem();
                }
                else if (tempId == 3)
                {
                    item = new PowerDefenseItem();
                }
                else if (tempId == 4)
                {
                    item = new FallingStoneItem();
                }

                if (item == null)
                {
                    continue;
                }

                item.LoadFromUJObject(itemUjObj);
                arr.Add(item);
            }
        }
    }

    private void SendTriggerChest_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            Debug.LogWarning("SendTriggerChest_Itnl ST: " + state);
            return;
        }
        Debug.LogWarning("SendTriggerChest_Itnl ST: " + state);
    }
    #endregion
}
