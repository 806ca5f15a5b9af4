/*
 * ShowPanel brings a help panel forward, and pressing the OK button dismisses it back; the press
 * handler is attached once in Awake.
 */
using UnityEngine;

public class PictureHelpCtrl : MonoBehaviour {

    public UIPanelBase contentPanel;

    public UIButton okBtn;

    public UIButton pic;

    void Awake() {
        okBtn.AddValueChangedDelegate(OnBtnPressed);
    }

    public void ShowPanel()
    {
        contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }

    void OnBtnPressed(IUIObject obj) {
        contentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
    }
}
