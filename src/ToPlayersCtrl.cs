/*
 * ShowPanel brings the content panel forward, and pressing the close button, wired in Awake,
 * dismisses it back. OnHelpEnd deletes the player-pref key that Util.GetPrefKey builds from
 * "uid-{0}.help_show_city".
 */
using UnityEngine;

public class ToPlayersCtrl : MonoBehaviour {

    public UIPanelBase contentPanel;

    public UIButton closeBtn;

    void Awake() {
        closeBtn.AddValueChangedDelegate(OnCloseBtnPress);
    }

    public void ShowPanel()
    {
        contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }

    void OnCloseBtnPress(IUIObject obj) {
        contentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
    }

    void OnHelpEnd(IUIObject obj)
    {
        PlayerPrefs.DeleteKey(Util.GetPrefKey("uid-{0}.help_show_city"));
    }
}
