/// <summary>
/// Selector header with left and right buttons. Init tags the buttons with -1 and 1 and routes both
/// to OnBtnPressed, which forwards the tag to a handler the owner sets through SetBtnPressedHander.
/// The other methods set or clear the title and the no-general text, enable or disable each button,
/// and hide or show the whole component.
/// </summary>
public class GenSelectGenCompCtrl : AbstractCompCtrl
{
    #region members

    public UIButton btnLeft;
    public UIButton btnRight;
    public SpriteText title;
    public SpriteText noGenShow;
    public GeneralMyIconCtrl genMyIconCtrl;
    public GeneralNewAttCompCtrl attCompCtrl;

    private Util.UIEventHandler btnPressedHander;

    #endregion

    public void SetBtnPressedHander(Util.UIEventHandler other)
    {
        this.btnPressedHander = other;
    }

    /// <summary>
    /// 用于防止连续点击事件
    /// </summary>
    /// <param name="canControl"></param>
    public void SetBtnLeftControl(bool canControl)
    {
        //先去除原有事件在设置新事件，防止累加绑定，连续点击
        btnLeft.RemoveValueChangedDelegate(this.OnBtnPressed);
        // Because the old binding is removed first, calling this repeatedly still leaves exactly
        // one OnBtnPressed binding on the button.
        btnLeft.controlIsEnabled = canControl;
        btnLeft.SetValueChangedDelegate(this.OnBtnPressed);
    }

    public void SetBtnRightControl(bool canControl)
    {
        // The same remove-then-add order as the left button, so repeated calls keep a single
        // binding.
        btnRight.RemoveValueChangedDelegate(this.OnBtnPressed);
        btnRight.controlIsEnabled = canControl;
        btnRight.SetValueChangedDelegate(this.OnBtnPressed);
    }

    public bool IsBtnLeftControl()
    {
        return btnLeft.controlIsEnabled;
    }

    public bool IsBtnRightControl()
    {
        return btnRight.controlIsEnabled;
    }

    public void SetTitleText(string s)
    {
        title.Text = s;
    }

    public void ClearTitleText()
    {
        title.Text = string.Empty;
    }

    public void SetNoGenShowText(string s)
    {
        noGenShow.Text = s;
    }

    public void ClearNoGenShowText()
    {
        noGenShow.Text = string.Empty;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Init()
    {
        base.Init();
        // These tags are the values OnBtnPressed passes on: -1 from the left button and 1 from the
        // right one.
        btnLeft.Data = -1;
        btnRight.Data = 1;
        btnLeft.SetValueChangedDelegate(this.OnBtnPressed);
        btnRight.SetValueChangedDelegate(this.OnBtnPressed);
    }

    void OnBtnPressed(IUIObject uiObj)
    {
        if (this.btnPressedHander != null)
        {
            // The pressed control's Data is cast back to int, so it must hold the tag set in Init.
            // Presses before a handler is set are dropped.
            this.btnPressedHander(this, new ChangeUIEventArgs((int)((IEZDragDrop)uiObj).Data));
        }
    }


    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {

    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        
    }

    /// <summary>
    /// 隐藏自己
    /// </summary>
    /// <param name="hide"></param>
    public void HideSelf(bool hide)
    {
        // Hides or shows this component's own transform, which affects the whole header.
        HideTransform(this.transform, hide);
    }

    public bool IsHideSelf()
    {
        return IsHideTransform(this.transform);
    }

    protected override void ReleaseTabResource()
    {
        base.ReleaseTabResource();
    }

    protected override void OnTabPanelClosed()
    {
        base.OnTabPanelClosed();
    }
}
