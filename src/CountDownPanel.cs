/*
 * A panel controller that hands its UIPanelBase to the AbstractBasePanelCtrl base and does nothing
 * else. Init only defers to the base, and Update is empty.
 */
using UnityEngine;

public class CountDownPanel : AbstractBasePanelCtrl
{
    public const int BTN_CMD_TIME_END = 1;

    public SpriteText timeLeft;
    public UIProgressBar progressBar;
    public UIPanelBase panel;
    public UIButton backgroundBtn;
    private bool inited;
    public Transform followPivot;
    private Util.ChangeUIEventCallBack callback;
    private object sender;
    private ChangeUIEventArgs attribute;
    public double startTime = -1d;
    public double endTime = -1d;

    public override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// The base class gets the panel it drives from this override, so the inspector-assigned panel
    /// must be set.
    /// </summary>
    protected override UIPanelBase GetBasePanel()
    {
        return panel;
    }

    void Update()
    {
    }
}
