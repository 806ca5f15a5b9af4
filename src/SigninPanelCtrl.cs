/*
 * Shows the monthly sign-in calendar and its rewards, all driven by one server command, 3501.
 * OpenSelf sends it with sign 0 to fetch the status, and SendToServer sends it with sign 1 to
 * sign. OnResponse handles every reply to that command. It stores the message, records the state
 * in isOk while isSign is 1, then redraws the calendar, up to five reward slots and the sign
 * button through LoadSignInfo. SignUIControl reads isOk, signMsg and signedNum from this panel
 * after it sends.
 */
using System;
using SelveLix.Data;

using UnityEngine;


public class SigninPanelCtrl : AbstractBasePanelCtrl
{

    public UIButton exitButton;
    public UIStateToggleBtn[] signRwards;
    public MeshRenderer[] getRewards;
    private long cid;
    public int isSign;

    public int isOk;

    private int signedDays;

    private int dayCount;
    public int signedNum;
    private bool isFirst;
    int length;
    private SignItemData[] rewardsAppear;
    SelveLix.NetClient client;
    public const int CMD_SIGNIN_STATUS = 3501;
    public UIStateToggleBtn signToggleBtn;
    private Transform[] dayNums;

    private bool signPanel;
    public string signMsg;
    private UJObject signInfoParam;
    private GameObject signTip;

    public Transform signDayPrefab;
    public Transform signDayPanel;

    public static SigninPanelCtrl Instance()
    {
        // Searches the scene on each call and returns null if no panel exists.
        return FindObjectOfType(typeof(SigninPanelCtrl)) as SigninPanelCtrl;
    }

    protected override void Awake()
    {
        base.Awake();
        // Room for five reward slots and the day cells of a month of up to 31 days.
        rewardsAppear = new SignItemData[5];
        dayNums = new Transform[31];
        AddResponseListener();
        signTip = GameObject.FindGameObjectWithTag("unsigntip");
    }

    private void AddResponseListener()
    {
        if (client == null)
        {
            client = SelveLixManager.Instance.Client;
            client.AddResponseListener(OnResponse);
        }
    }


    public void InstanceSignDay(int dayCount, int signedDays)
    {
        for (int i = 1; i <= dayCount; i++)
        {
            // Lays days out in seven columns 90 units apart, with rows 70 units down. Day 7 gives
            // row 1 and col 6, and the i % 7 branch uses row - 1, so it ends the first row; day 8
            // gives row 1 and col 0, which starts the second row.
            int row = i / 7;
            int col = (i - 1) % 7;
            Transform signDayItem = Instantiate(signDayPrefab, transform.position, Quaternion.identity) as Transform;
            signDayItem.parent = signDayPanel;
            dayNums[i - 1] = signDayItem;
            UIStateToggleBtn signTgiAppear = signDayItem.GetComponent<UIStateToggleBtn>();
            // Day cells are display-only; the first signedDays of them start in state 1.
            signTgiAppear.controlIsEnabled = false;
            if (i <= signedDays)
            {
                signTgiAppear.SetToggleState(1);
            }
            signTgiAppear.spriteText.Text = i.ToString();
            if (i % 7 == 0)
            {
                signDayItem.position = (signDayPrefab.position +
                                        col * Vector3.right * 90
                                        + (row - 1) * Vector3.down * 70);
            }
            else
            {
                signDayItem.position = (signDayPrefab.position +
                                         col * Vector3.right * 90
                                        + row * Vector3.down * 70);
            }

        }
    }

    public void SignDay(int dex)
    {
        // dex is 1-based like the day number, and the cells must already have been built by
        // InstanceSignDay.
        UIStateToggleBtn signTgiAppear = dayNums[dex - 1].GetComponent<UIStateToggleBtn>();
        signTgiAppear.SetToggleState(1);

    }



    public void SendToServer()
    {

        UJObject param1 = UJObject.NewInstance();

        // Set before sending so that OnResponse stores the reply's state in isOk.
        isSign = 1;
        param1.PutLong("cid", UserManager.Instance.playerInfo.CityId);
        param1.PutInt("sign", isSign);
        client.SendRequest(CMD_SIGNIN_STATUS, param1);
    }




    public void AddClosePressedDelegate(EZValueChangedDelegate del)
    {
        exitButton.SetValueChangedDelegate(del);
    }

    public override void Init()
    {
        OnPanelCompleteBring += OnPanelCompleteBring1;
        OnPanelCompleteDismiss += OnPanelCompleteDismiss1;
        base.Init();
        AddClosePressedDelegate(OnClosePressed);
    }

    void OnPanelCompleteDismiss1()
    {
        
    }

    void OnPanelCompleteBring1()
    {
        
        
    }
    private void LoadSignInfo(int cmd, UJObject param)
    {
        //check signin state

        isSign = param.GetInt("issign");
        // isSign is overwritten with the reply's issign, so the next reply's state is only
        // recorded if this one said signed.
        signedNum = param.GetInt("signnum");
        dayCount = param.GetInt("month");


        // The grid is built only once, on the first reply whose month is at least signnum.
        // signPanel then stays true, so later replies only restyle the existing cells.
        if (dayCount >= signedNum)
        {
            if (!signPanel)
            {
                InstanceSignDay(dayCount, signedNum);
                signPanel = !signPanel;
            }
        }
        //load sign item rewards
        UJArray rewardArr = param.GetUJArray("data");

        if (rewardArr != null && rewardArr.Size() > 0)
        {
            // length is kept in a field, so a reply without rewards reuses the previous count.
            length = rewardArr.Size();
            for (int i = 0; i < rewardArr.Size(); i++)
            {
                SignItemData itemData = new SignItemData();
                itemData.LoadFromUJObject(rewardArr.GetUJObject(i));
                rewardsAppear[i] = itemData;
            }
        }

        for (int i = 0; i < 5; i++)
        {
            if (i < length)
            {
                if (!signRwards[i].transform.parent.gameObject.activeSelf)
                    signRwards[i].transform.parent.gameObject.SetActive(true);
                // The reward's display number names the toggle state. The label is name, then "x",
                // then count; for example, "Gold" and 3 give "Goldx3".
                signRwards[i].SetToggleState(rewardsAppear[i].ItemIcon.ToString());
                signRwards[i].controlIsEnabled = false;
                signRwards[i].Text = (rewardsAppear[i].ItemName + "x" + rewardsAppear[i].ItemCount);
            }
            else
            {
                // Slots beyond length are hidden by deactivating their parent object.
                signRwards[i].transform.parent.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < dayCount; i++)
        {
            if (i < signedNum)
            {

                // Days up to signnum show as signed and the rest as unsigned; for example, signnum
                // 4 marks days 1 to 4.
                dayNums[i].GetComponent<UIStateToggleBtn>().SetToggleState(1);
            }
            else
            {
                dayNums[i].GetComponent<UIStateToggleBtn>().SetToggleState(0);

            }

            dayNums[i].GetComponent<UIStateToggleBtn>().spriteText.Text = (i + 1).ToString();
        }

        switch (isSign)
        {
            // For issign 0, the button is reset and enabled and the reward markers are hidden.
            case 0:
                signToggleBtn.SetToggleState(0);
                if (!signToggleBtn.controlIsEnabled)
                    signToggleBtn.controlIsEnabled = true;
                for (int i = 0; i < length; i++)
                {
                    getRewards[i].enabled = false;
                }
                break;
            // For issign 1, the button is locked in the signed state, the markers are shown and
            // the unsigned tip is hidden.
            case 1:
                
                signToggleBtn.controlIsEnabled = false;
                for (int i = 0; i < length; i++)
                {
                    getRewards[i].enabled = true;
                }
                // signTip comes from a tag search in Awake; any exception raised while touching it
                // is logged and ignored.
                try
                {
                    if (signTip.activeSelf)
                        signTip.SetActive(false);
                }
                catch (Exception)
                {
                    Debug.Log("the tip is already false>>>>>>>>>>>>");
                }
                signToggleBtn.SetToggleState(1);
                break;
        }

    }
    public override void ShowPanel()
    {
        base.ShowPanel();

    }

    private void OnResponse(int cmd, UJObject param)
    {
        // Only the sign-in replies carry the message and state that SignUIControl reads.
        if (param == null || cmd != CMD_SIGNIN_STATUS)
        {
            return;
        }
        // signMsg is overwritten by every sign-in reply.
        signMsg = param.GetUtfString("msg");

        // At this point isSign still holds the value from the last send or the previous reply,
        // because LoadSignInfo only overwrites it afterwards.
        if (isSign == 1)
        {
            isOk = param.GetInt("state");


        }
        switch (cmd)
        {
            case CMD_SIGNIN_STATUS:
                LoadSignInfo(cmd, param);
                break;

        }
    }
    private void OnClosePressed(IUIObject uiObj)
    {
        HidePanel();
    }

    public override void HidePanel()
    {
        base.HidePanel();
    }

    protected override UIPanelBase GetBasePanel()
    {
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    public void OpenSelf()
    {
        // Sends sign 0 and shows the panel without waiting for the reply.
        SendSigninStatus(0);
        ShowPanel();
    }

    private void SendSigninStatus(int signState)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("cid", UserManager.Instance.playerInfo.CityId);
        param.PutInt("sign", signState);
        client.SendRequest(CMD_SIGNIN_STATUS, param);
         // The shared wait panel is shown along with each status request.
         WaitPanelCtrl.Instance.ShowPanel();
    }

}
