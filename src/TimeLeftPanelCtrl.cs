/*
 * Shows a countdown driven by frame time rather than a clock. InitTimer sets the start and end
 * values once, Update advances the current time by deltaTime and displays the whole seconds left
 * through a localized format string, and reaching zero stops the count and raises OnTimerTaskEnd
 * once.
 */
using UnityEngine;

public class TimeLeftPanelCtrl : MonoBehaviour {
    public SpriteText timeLeft;

    UIPanelBase panel;

    bool inited = false;

    double curTime;
    double endTime;

    public delegate void TimerTaskEndDelegate();
    public TimerTaskEndDelegate OnTimerTaskEnd;

    void Awake() {
        panel = transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    void Update() {
        if (inited) {
            curTime += System.Convert.ToDouble(Time.deltaTime);
            double timeLeftSecond = endTime - curTime;
            // The remaining time is floored, so the count ends and the callback fires when less
            // than one second remains. Example: start 100, end 160.7, and after 60 seconds 0.7 is
            // left, which floors to 0.
            timeLeftSecond = System.Math.Floor(timeLeftSecond);
            if (timeLeftSecond < 0) {
                timeLeftSecond = 0;
            }

            timeLeft.Text = string.Format(I18NManager.Instance.GetProp("battle.timeleft"), timeLeftSecond);
            if (timeLeftSecond <= 0) {
                inited = false;
                if (OnTimerTaskEnd != null) {
                    OnTimerTaskEnd();
                }
            }
        }
    }

    public void InitTimer(double startTime, double finishTime) {
        // Calls made while a countdown is running are ignored. A new timer takes effect only after
        // the current one ends.
        if (!inited) {
            curTime = startTime;
            endTime = finishTime;

            inited = true;
        }
    }

    public void ShowPanel() {
        panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }

    public void HidePanel() {
        panel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
    }
}
