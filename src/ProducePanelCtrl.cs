/*
 * Shows a countdown panel with a progress bar and the time remaining between two timestamps, and
 * reports completion through a callback. InitTimer stores the range and the callback, then shows
 * the panel. Update recomputes progress from UserManager.curTime each frame until it reaches 1,
 * then stops and sends BTN_CMD_TIME_END through QuickCallBack. The callback decides whether it is
 * dropped and whether the panel hides, and dismissing the panel clears the timer and callback.
 */
using UnityEngine;
using System;

public class ProducePanelCtrl : AbstractBasePanelCtrl
{
    public const int BTN_CMD_TIME_END = 1;

    public SpriteText timeLeft;
    public UIProgressBar progressBar;
    public UIPanelBase panel;
    public UIButton backgroundBtn;

    /// <summary>
    /// Gates Update; it is true from InitTimer until completion or dismissal.
    /// </summary>
    bool inited = false;

    public Transform followPivot;
    public double startTime = -1;
    public double endTime = -1;

    private Util.ChangeUIEventCallBack callback;
    private object sender;
    private ChangeUIEventArgs attribute;


    public override void Init()
    {
        base.Init();
    }

    void Update()
    {
        if (!inited)
        {
            return;
        }
        double curTime = UserManager.curTime;
        // Example: start 100, end 160 and current 130 give progress 0.5 with 30 left; before
        // start, progress is 0 and the full 60 is shown.
        double passTime = curTime - startTime;
        if (passTime < 0)
        {
            passTime = 0;
        }
        double progress = passTime / (endTime - startTime);
        progressBar.Value = Convert.ToSingle(progress);
        double left = 0;
        if (curTime < startTime)
        {
            left = endTime - startTime;
        }
        else
        {
            left = endTime - curTime;
        }
        if (left < 0)
        {
            left = 0;
        }
        long leftTime = Convert.ToInt64(left);
        timeLeft.Text = DateTimeUtil.GetTimeStr(leftTime, DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
        if (progress >= 1)
        {
            //event fired
            inited = false;
            QuickCallBack(BTN_CMD_TIME_END, sender, ChangeUIEventArgs.Empty);
        }
    }

    public void InitTimer(double start, double end, Util.ChangeUIEventCallBack callback)
    {
        if (start == -1 || end == -1 && callback == null)
        {
            //invalid init parameter
            Debug.LogWarning("invalid args for init timer");
            return;
        }

        this.callback = callback;
        startTime = start;
        endTime = end;

        // Placeholder until the first Update sets the real value.
        progressBar.Value = 1;

        timeLeft.Text = string.Empty;
        inited = true;

        InitPanel();
    }

    protected override void Awake()
    {
        base.Awake();
        // Dismissal resets the timer, so a dismissed panel never fires the completion callback.
        OnPanelCompleteDismiss = OnPanelCompleteDismiss1;
    }

    private void OnPanelCompleteDismiss1()
    {
        inited = false;
        this.callback = null;
        this.sender = null;
        this.attribute = null;
    }

    public override void ShowPanel()
    {
        if (IsShowing)
        {
            return;
        }
        base.ShowPanel();
    }

    public override void HidePanel()
    {
        if (!IsShowing)
        {
            return;
        }
        base.HidePanel();
    }

    protected override UIPanelBase GetBasePanel()
    {
        return panel;
    }


    private bool QuickCallBack(int callBackCMD, object sender, ChangeUIEventArgs args)
    {
        if (callback == null)
        {
            return false;
        }
        bool passEvent, remove;
        // A true remove drops the callback and its context; a true passEvent hides the panel and
        // makes the method return true.
        callback(callBackCMD, sender, args, out remove, out passEvent, attribute);
        if (remove)
        {
            this.callback = null;
            this.sender = null;
            this.attribute = null;
        }
        
        if (passEvent)
        {//牢獄解除 審判結束
            HidePanel();
            return true;
        }
        return false;
    }

}
