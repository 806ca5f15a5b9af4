/*
 * Countdown display: after Init shows the panel, Update writes the remaining battle time as a
 * count-down string. The remaining time is maxElapsed minus the manager's elapsedTime, clamped at
 * zero. When it reaches zero, Update dismisses the panel and stops. Convert.ToInt64 rounds to the
 * nearest whole value, so 2.6 shows as 3.
 */
using UnityEngine;
using System;

public class PVEBattleTimeCtrl : MonoBehaviour {
    public UIPanelBase contentPanel;
    public SpriteText timeLeft;
    PVEBattleManager battleManager;
    public bool running;
    void Awake()
    {
        battleManager = FindObjectOfType(typeof(PVEBattleManager)) as PVEBattleManager;
    }

    public void Init()
    {
        running = true;
        contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }

    void Update()
    {
        if (!running) return;
        double timeLast = battleManager.battle.maxElapsed - battleManager.elapsedTime;
        if (timeLast < 0) timeLast = 0;
        timeLeft.Text = DateTimeUtil.GetTimeStr(Convert.ToInt64(timeLast), DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
        if (timeLast == 0)
        {
            running = false;
            contentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
        }
    }
}
