/*
 * Medal pickup on the battlefield. Init sets the medal count and a 60-second lifetime. Update
 * counts down while the battle runs, makes the renderer blink in the last 10 seconds and despawns
 * the medal at zero. An army-layer unit with prototypeId 10 entering the trigger collects it. When
 * the battle finishes, the medal flies to the unit found by
 * battleManager.battle.Self.general.AttData.baid and is collected there. Collecting credits
 * experience and the battle's medal totals, spawns an effect and a floating tip, then despawns;
 * the trigged flag stops a second collection.
 */
using UnityEngine;
using System.Collections;
using SelveLix.Data;
using System.Collections.Generic;

public class MilitaryMedalCtrl : MonoBehaviour
{
    public float rotateSpeed = 20f;
    public GameObject pickupEffect;
    public GameObject flyPickupPrefab;
    public float flySpeed = 1f;
    public Renderer fadeRender;

    int medals;
    float duration = 60f;
    float fadeTime = 10f;
    float time;
    bool trigged;
    bool blink;
    bool running;

    PVEBattleManager battleManager;

    void Awake()
    {
        battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
    }

    void OnEnable()
    {
        // The subscription is paired with the removal in OnDisable, so a despawned medal stops
        // reacting to battle state changes.
        battleManager.OnBattleChanged += OnBattleChanged;
    }

    void OnDisable()
    {
        battleManager.OnBattleChanged -= OnBattleChanged;
    }

    public void Init(int num)
    {
        medals = num;
        time = duration;
        trigged = false;
        blink = false;
        running = true;
    }

    void OnBattleChanged()
    {
        // Start and Running resume the countdown and Pause freezes it; any other state leaves
        // running unchanged except Finished.
        if(battleManager.state == PVEBattleManager.State.Start || battleManager.state == PVEBattleManager.State.Running)
        {
            running = true;
        }
        if (battleManager.state == PVEBattleManager.State.Pause)
        {
            running = false;
        }
        if (battleManager.state == PVEBattleManager.State.Finished)
        {
            running = false;
            PVEUnitCtrl unit = battleManager.GetPVEUnitById(battleManager.battle.Self.general.AttData.baid);
            if (unit != null && !unit.Dead)
            {
                StartCoroutine(FlyTo(unit));
            }
        }
    }

    void Update()
    {
        if (!running) return;
        time -= Time.deltaTime;
        // The blink flag starts Blink only once; with duration 60 and fadeTime 10, blinking begins
        // after 50 seconds of running time.
        if (time < fadeTime && !blink)
        {
            blink = true;
            StartCoroutine(Blink());
        }
        if (time <= 0f)
        {
            // Clearing running also ends the Blink loop.
            running = false; 
            Spawner.Instance.DestroyIt(gameObject);
        }

        transform.Rotate(Vector3.up, Time.deltaTime * rotateSpeed);
    }


    void OnTriggerEnter(Collider other)
    {
        if (trigged)
            return;
        if (other.gameObject.layer != BattleLayer.ArmyLayer)
            return;

        PVEUnitCtrl ctrl = other.GetComponent<PVEUnitCtrl>();
        if (ctrl.unitInfo.prototypeId != 10)
            return;

        trigged = true;
        OnPickup(ctrl);
    }

    void OnPickup(PVEUnitCtrl ctrl)
    {
        // Medals go to expNow of the picking unit's owner general and to battle.militaryMedal, and
        // are recorded with the current time in milliseconds.
        ctrl.unitInfo.owner.general.expNow += medals;
        battleManager.battle.militaryMedal += medals;
        battleManager.battle.AddMedal(Util.currentTimeMillis(), medals);
        Spawner.Instance.Spawn(pickupEffect, transform.position, transform.rotation);
        SoundManager.Instance.PlayPickupStar(ctrl.audio);


        GameObject go = Instantiate(flyPickupPrefab) as GameObject;
        go.transform.position = this.transform.position;
        FlyPickupTipCtrl fp = go.GetComponent<FlyPickupTipCtrl>();
        fp.showTime = 3f;
        fp.speed = 2;
        fp.Init(string.Format(I18NManager.Instance.GetProp("pve.milimedal.tip"), medals));

        // Clearing running ends the Blink loop, which then leaves fadeRender disabled.
        running = false;
        Spawner.Instance.DestroyIt(gameObject);
    }

    IEnumerator FlyTo(PVEUnitCtrl target)
    {
        Vector3 startPos = transform.position;
        float time = 0f;
        // Time goes from 0 to 1 at flySpeed per second, so flySpeed 1 takes about one second. The
        // lerp follows the target's current position each frame, and 2*sin(pi*t) lifts the medal
        // to a 2-unit peak at t=0.5, falling back to 0 at the ends.
        while (time < 1)
        {
            time += Time.deltaTime * flySpeed;
            Vector3 curPos = Vector3.Lerp(startPos, target.transform.position, time);
            curPos.y += 2 * Mathf.Sin(Mathf.Clamp01(time) * Mathf.PI);
            transform.position = curPos;
            transform.Rotate(Vector3.up, Time.deltaTime * rotateSpeed);
            yield return null;
        }
        // If the unit's trigger already collected the medal during the flight, it is not credited
        // again.
        if (!trigged)
        {
            trigged = true;
            OnPickup(target);
        }
    }

    IEnumerator Blink()
    {
        while (running)
        {
            fadeRender.enabled = !fadeRender.enabled;
            // Toggles the renderer every 0.1 seconds while running.
            yield return new WaitForSeconds(0.1f);
        }
        fadeRender.enabled = false;
    }
}
