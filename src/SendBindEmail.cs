/*
 * Sends a bind-email request to the game server as command 3301 and shows a failure reply in a tip
 * box. A scene instance registers itself as the shared instance in Awake, and Instance falls back
 * to a scene search. init must run before SendEmailAd, because it sets the network client and
 * attaches the response listener.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;


public class SendBindEmail : MonoBehaviour
{
    public static SendBindEmail sendBindEmail;
    NetClient client;

    public static SendBindEmail Instance()
    {

        if (sendBindEmail == null)
        {
            sendBindEmail = FindObjectOfType(typeof(SendBindEmail)) as SendBindEmail;
            if (sendBindEmail==null)
                Debug.Log("sendBindEmailsendBindEmailsendBindEmailsendBindEmailsendBindEmailsendBindEmailsendBindEmailsendBindEmail is null");
        }
        return sendBindEmail;
    }

    void Awake()
    {
        sendBindEmail = this;
    }

    public void init()
    {
        client = SelveLixManager.Instance.Client;
        client.AddResponseListener(OnResponse);
    }

    void Update()
    {
    }

    void OnResponse(int cmd, UJObject param)
    {
        switch (cmd)
        {
            case 3301:
                {
                    SendEmailBack(cmd, param);
                    break;
                }
        }
    }

    void SendEmailBack(int cmd, UJObject param)
    {
        Debug.Log("SendEmailBack(int cmd,UJObject param)");
        int state = param.GetInt("state");
        // A state of 1 counts as success and shows nothing; any other state displays the server's
        // msg text.
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
        }
    }


    public void SendEmailAd(string email,int type)
    {
        Debug.Log("SSendEmailAd (string email,int type)");
        UJObject obj = UJObject.NewInstance();
        obj.PutUtfString("email", email);
        obj.PutInt("type", type);
        client.SendRequest(3301, obj);
    }
}
