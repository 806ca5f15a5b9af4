/*
 * Fills one row of the announcement list from an AnnNotice: the list title, the formatted time,
 * and a read or unread toggle chosen from readState.
 */
using UnityEngine;
using SelveLix.Data;


public class AnnItemCtrl : MonoBehaviour
{
    public UIRadioBtn bgBtn;
    public SpriteText titleText;
    public SpriteText recTime;
    public UIStateToggleBtn isReadButton;
    public int readState;
    public AnnItemCtrl()
    {

    }
    // Use this for initialization
    void Start()
    {

    }

    public void LoadFromUJObject(UJObject param)
    {
    }

    public void Init(AnnNotice annNotice)
    {
        titleText.Text = annNotice.titleList;
        recTime.Text = DateTimeUtil.GetTimeStr(annNotice.ctimeList,DateTimeUtil.TIME_FORMAT_STYLE.yyyy_MM_dd_HH_mm);
        readState = annNotice.readState;
        needChangeReadMailState(annNotice.readState);
    }

    private void needChangeReadMailState(int state)
    {
        Debug.Log("state shi shen me shen me :" + state);
        // Only state 1 (unread) and state 2 (read) change the toggle. Any other value leaves it as
        // it was.
        switch (state)
        {
            case 1:
                isReadButton.SetToggleState("unread");
                break;
            case 2:
                isReadButton.SetToggleState("read");
                break;
        }
    }

}
