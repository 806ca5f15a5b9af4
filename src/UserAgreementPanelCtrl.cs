/*
 * Fetches the user agreement from the server and shows it in a scrolling panel. SendRequestText
 * sends an empty request. The response handler reads the subject and content, builds a fresh
 * content item, splits its text into lines, replaces the scroll list's contents and opens the
 * panel. Init must run first so the close button and the response listener are wired.
 */
using SelveLix.Data;
using UnityEngine;
public class UserAgreementPanelCtrl : AbstractBasePanelCtrl
{
    public const int CMD_SEND_USER_AGREEMENT = 106;
    public UIButton closeBtn;
    public GameObject content;
    private SelveLix.NetClient client;
    private string contentText;

    private string titleText;

    public SpriteText title;

    public CustomUIScrollList detailScrollList;
    protected override void Awake()
    {

        base.Awake();
    }

    public override void Init()
    {
        base.Init();
        closeBtn.SetValueChangedDelegate(OnCloseBtnPress);
        client = SelveLixManager.Instance.Client;

        client.AddResponseListener(OnResponse);
    }

    private void OnCloseBtnPress(IUIObject obj)
    {
        HidePanel();
    }

    protected override UIPanelBase GetBasePanel()
    {
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }


    public override void HidePanel()
    {
        base.HidePanel();
    }

    public override void ShowPanel()
    {
        // Repositions the list both before and after the base show, and sets the title from the
        // last loaded subject.
        detailScrollList.RepositionItems();
        title.Text = titleText;
        base.ShowPanel();
        detailScrollList.RepositionItems();
    }


    public void SendRequestText()
    {
        UJObject param = UJObject.NewInstance();
        client.SendRequest(CMD_SEND_USER_AGREEMENT, param);
    }




    private void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error.Class UserAgreementPanelCtrl cmd:" + cmd);
            return;
        }

        // Responses for other commands are ignored.
        if (cmd == CMD_SEND_USER_AGREEMENT)
        {
            LoadUserRegister(cmd, param);
        }
    }


    private void LoadUserRegister(int cmd, UJObject param)
    {
        var state = param.GetInt("state");

        if (state != 1)
        {
            Debug.Log("state = " + state);
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        var date = param.GetUJObject("date");
        // Without a date object, the content and subject loaded earlier are reused.
        if (date != null)
        {
            contentText = date.GetUtfString("content");
            titleText = date.GetUtfString("subject");
        }
        GameObject detailContent = Instantiate(content) as GameObject;
        detailContent.GetComponent<UserAgreementContent>().SplitText(contentText);
        // The list is cleared first, so it holds only the newly built content item.
        detailScrollList.ClearList(true);
        detailScrollList.AddItem(detailContent);
        ShowPanel();
    }
}
