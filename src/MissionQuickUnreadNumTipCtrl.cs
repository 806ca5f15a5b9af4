using SelveLix;
using SelveLix.Data;
using UnityEngine;

public class MissionQuickUnreadNumTipCtrl : MonoBehaviour {

    public int funType;
    private NetClient client;

    void Awake()
    {
        client = SelveLixManager.Instance.Client;
        client.AddResponseListener(OnResponse);
    }

    // Use this for initialization
    void Start()
    {
        SetState(false);
    }

    public void OnUnreadNumChanged(int type, int num)
    {
        if (funType != type) return;
        SetState(num > 0);
    }

    public void SetState(bool enable)
    {
        transform.localScale = enable ? Vector3.one : Vector3.zero;
    }

    private void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error!Class MissionQuickUnreadNumTipCtrl .cmd:" + cmd);
            return;
        }
        if (cmd == (int)ECommandId.Mission_Unread_Num_Itnl)
        {
            SendUnreadNum_Itnl(param);
        }
    }

    private void SendUnreadNum_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != (int)ECommandResult.Success)
        {
            Debug.LogWarning("SendUnreadNum_Itnl ST: " + state);
            return;
        }
        int type = param.GetInt("type");
        int unreadNum = param.GetInt("unread");

        OnUnreadNumChanged(type, unreadNum);
    }
}
