/*
 * Brings the assigned content panel forward when ShowPanel is called.
 */
using UnityEngine;

public class PVEFingerHelpCtrl : MonoBehaviour {

    public UIPanelBase contentPanel;

    public void ShowPanel()
    {
        contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }
}
