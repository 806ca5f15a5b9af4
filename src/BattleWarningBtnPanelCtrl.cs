/*
 * A button panel whose visibility follows a state held as the values of the BAT_BTN_ constants,
 * set through ChangeSelfState. While in scene 2, it plays a war drum each time the "pvppkicon"
 * animation passes 0.8 of its loop. The look button's handler is set from outside through
 * SetBtnPresssed.
 */
using UnityEngine;

public class BattleWarningBtnPanelCtrl : AbstractBasePanelCtrl
{
    public const int BAT_BTN_NO_INIT = 1;
    public const int BAT_BTN_NO_WAR = 2;
    public const int BAT_BTN_ALL_WAIT = 3;
    public const int BAT_BTN_HAS_INBAT = 4;
    public UIButton lookWarningBtn;
    public Animation batAnimation;
    private int state;
    private float lastPkIconTime;

    protected override void Awake()
    {
        base.Awake();
        // The state starts at 1, so a first ChangeSelfState(2) leaves the panel untouched.
        this.state = 1;
    }

    protected override UIPanelBase GetBasePanel()
    {
        return base.transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    /// <summary>
    /// A target equal to the current state is ignored. Moving to 3 or 4 from any other state shows
    /// the panel. Moving to 2 hides it only when coming from 3 or 4. A target of 1 or an unknown
    /// value changes no visibility but is still stored. For example, 1→3 shows the panel and a
    /// later 3→2 hides it.
    /// </summary>
    public void ChangeSelfState(int targetState)
    {
        if (targetState != this.state)
        {
            switch (this.state)
            {
                case 1:
                    switch (targetState)
                    {
                        case 2:
                            break;

                        case 3:
                            this.ShowPanel();
                            break;

                        case 4:
                            this.ShowPanel();
                            break;
                    }
                    break;

                case 2:
                    switch (targetState)
                    {
                        case 2:
                            break;

                        case 3:
                            this.ShowPanel();
                            break;

                        case 4:
                            this.ShowPanel();
                            break;
                    }
                    break;

                case 3:
                    switch (targetState)
                    {
                        case 2:
                            this.HidePanel();
                            break;

                        case 3:
                            break;

                        case 4:
                            this.ShowPanel();
                            break;
                    }
                    break;

                case 4:
                    switch (targetState)
                    {
                        case 2:
                            this.HidePanel();
                            break;

                        case 3:
                            this.ShowPanel();
                            break;

                        case 4:
                            break;
                    }
                    break;
            }
            this.state = targetState;
        }
    }

    public override void HidePanel()
    {
        base.HidePanel();
    }

    public override void Init()
    {
        base.OnPanelCompleteBring += new PanelCompleteBringDelegate(this.OnPanelCompleteBring1);
        base.OnPanelCompleteDismiss += new PanelCompleteDismissDelegate(this.OnPanelCompleteDismiss1);
    }

    private void OnPanelCompleteBring1()
    {
    }

    private void OnPanelCompleteDismiss1()
    {
    }

    public void SetBtnPresssed(EZValueChangedDelegate function)
    {
        this.lookWarningBtn.SetValueChangedDelegate(function);
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
    }

    private void Update()
    {
        // The drum plays on the frame where the normalized time (within the current loop) passes 0.8.
        if (Util.IsInAssignScene(2))
        {
            // Taking the value modulo 1 strips finished loops, so 2.85 becomes 0.85.
            float t = this.batAnimation["pvppkicon"].normalizedTime % 1f;
            if ((this.lastPkIconTime < 0.8f) && (t >= 0.8f))
            {
                Debug.Log("playe sound!");
                SoundManager.Instance.PlayWarDrum(base.audio);
            }
            // Storing this frame's value makes each crossing fire once; the wrap back near 0
            // re-arms the check.
            this.lastPkIconTime = t;
        }
    }

    public int State
    {
        get
        {
            return this.state;
        }
    }
}
