/*
 * Drives one skill button. It holds its skill, switches between the enabled look and the cooldown
 * look, and while a timer runs, fills the progress bar each frame until it reaches 1 and
 * re-enables the button.
 */
using UnityEngine;
using System;

public class GeneralSkillReactCtrl : MonoBehaviour {
    public UIProgressBar progressBar;
    public PackedSprite grFull;
    public UIButton btn;
    public bool inited;
    public GeneralSkill gs;
    public double startTime = -1;
    public double endTime = -1;

    public void Start() {
       
    }

    public void Init(GeneralSkill gs) {
        this.gs = gs;
        SetBtnState(true);
    }

    /// <summary>
    /// Fill is the elapsed time over the cooldown span. Start 100, end 110 and now 105 give 0.5. A
    /// time before the start counts as 0, and a span of zero or less ends the timer at once.
    /// </summary>
    void Update() {
        if (!inited) { return; }
        double curTime = UserManager.curTime;
        double value = curTime - startTime;
        if (value < 0.0f) { value = 0.0f; }

        double span = endTime - startTime;
        double time = span > 0.0 ? value / span : 1.0;
        progressBar.Value = Convert.ToSingle(time);
        if(time >= 1.0) {
            inited = false;
            fireTimeEnd();
        }
    }

    //技能冷却结束
    private void fireTimeEnd() {
        Debug.Log("skill time end");
        SetBtnState(true);
    }

    /// <summary>
    /// Begins the cooldown now; the two-argument overload resumes one that began earlier.
    /// </summary>
    public void InitTimer(double cdEndTime) {
        startTime = UserManager.curTime;
        endTime = cdEndTime;
        inited = true;
    }

    public void InitTimer(double beginTime, double cdEndTime) {
        startTime = beginTime;
        endTime = cdEndTime;
        inited = true;
    }

    /// <summary>
    /// Enabled shows the full sprite and hides the bar. Disabled hides the sprite and shows the bar
    /// at 0, ready for Update to fill it.
    /// </summary>
    public void SetBtnState(bool enable) {
        btn.controlIsEnabled = enable;
        grFull.gameObject.SetActiveRecursively(enable);
        progressBar.Value = enable ? 1 : 0;
        progressBar.gameObject.SetActiveRecursively(!enable);
    }
}
