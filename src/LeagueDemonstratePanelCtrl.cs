/*
 * Shows and hides a panel whose content root is contentPanel. Init wires both the OK button and
 * the mask button to OnPressOk, so either one closes the panel.
 */
using UnityEngine;

// 联盟演武场界面
public class LeagueDemonstratePanelCtrl : AbstractBasePanelCtrl
{
    public UIButton okBtn;
    public UIButton maskBtn;
    public UIPanelBase contentPanel;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Init()
    {
        base.Init();
        okBtn.SetValueChangedDelegate(OnPressOk);
        maskBtn.SetValueChangedDelegate(OnPressOk);
    }

    private void OnPressClose(IUIObject obj)
    {
		
    }

    private void OnPressOk(IUIObject obj)
    {
       HidePanel();
    }

    protected override UIPanelBase GetBasePanel()
    {
        return contentPanel;
    }

    /// <summary>
    /// Calls ShowPanel only while the panel is hidden, so repeated open requests while it is
    /// showing do nothing.
    /// </summary>
    public void OpenSelf()
    {
        if (!IsShowing)
        {
            ShowPanel();
        }
    }

    public override void HidePanel()
    {
        base.HidePanel();
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
    }
}
