/*
 * Requests one battle report from the server by id and builds a BattleReport from the reply. It
 * passes the report to the caller's callback, then shows the result, both sides and a trophy list
 * in the panel. ShowPanel stores the callback, sender and attribute and sends the request.
 * OnResponse, registered in Init, sends the matching reply to LoadBattleReport, which fires the
 * callback with CALLBACK_CMD_RESPONES before drawing. The back button fires the same callback with
 * CALLBACK_CMD_BTN_PRESSED, and a completed dismiss clears the stored callback, report, sender and
 * attribute.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using SelveLix.Data;
using SelveLix;

public class BattleReportCtrl : AbstractBasePanelCtrl {
	
	/// <summary>
	/// BattleReportV2Ctrl reuses this id for its own request and reply handling.
	/// </summary>
	public const int CMD_LOAD_BATTLE_REPORT = 0x0000032c;
	
	public const int CALLBACK_CMD_NONE = -1;
	
	public const int CALLBACK_CMD_BTN_PRESSED = 1;
	
	public const int CALLBACK_CMD_RESPONES = 2;
	
	public UIPanelBase contentPanel;
	
	public UIButton btnSucc;

	public UIButton btnFail;
	
	public ReportSideCtrl sideOffense;
	
	public ReportSideCtrl sideDefense;

    public SpriteText awardText;

    public SpriteText awardTitle;

	public UIButton backBtn;	
	
	private BattleReport report;
	
	private NetClient client;
	
	private object sender;
	
	private ChangeUIEventArgs attribute;
	
	private Util.ChangeUIEventCallBack callback;
	
	private void OnReportBackBtnPressed(IUIObject uiObj) {
        ChangeUIEventArgs arg = new ChangeUIEventArgs();
        arg.Data = report;
        QuickCallBack(CALLBACK_CMD_BTN_PRESSED, sender, arg);
    }

    /// <summary>
    /// The callback answers through two out parameters: isImmediately drops the stored callback and
    /// attribute, and isHideParent hides this panel.
    /// </summary>
    private void QuickCallBack(int callBackCMD, object sender, ChangeUIEventArgs args)
    {
        if (callback != null)
        {
            bool isHideParent;
            bool isImmediately;
            // The attribute given to ShowPanel is handed back to the callback unchanged.
            callback(callBackCMD, sender, args, out isImmediately, out isHideParent, attribute);
            if (isImmediately)
            {
                callback = null;
                sender = null;
                attribute = null;
            }
            if (isHideParent)
            {
                HidePanel();
            }
        }
    }
	
	public override void Init() {
		base.Init();
		client = SelveLixManager.Instance.Client;
		// The listener sees every reply, and OnResponse filters it by command id.
		client.AddResponseListener(new NetClient.OnResponseDelegate(OnResponse));
        // Both result buttons start hidden; ShowReportInfo reveals one of them once a result is
        // known.
        HideTransform(btnSucc.transform, true);
        HideTransform(btnFail.transform, true);
		backBtn.SetValueChangedDelegate(OnReportBackBtnPressed);
		OnPanelStartBring = OnPanelStartBring1;
		OnPanelCompleteBring = OnPanelCompleteBring1;
		OnPanelStartDismiss = OnPanelStartDismiss1;
		OnPanelCompleteDismiss = OnPanelCompleteDismiss1;
	}
	
	private void OnPanelStartBring1() {			
	}
	
	private void OnPanelCompleteBring1() {
	}
	
	private void OnPanelStartDismiss1() {
	}
	
	private void OnPanelCompleteDismiss1() {
		callback = null;
		report = null;
		sender = null;
		attribute = null;
	}
	
	private void OnResponse(int cmd, UJObject param) {
		// A null payload is only logged, and any other command id is ignored.
		if (param == null) {
			Debug.LogWarning("Response Error."
				+ "Class BattleReportCtrl ."
				+ "cmd:" + cmd);
			return;
		}
		
		if (cmd == CMD_LOAD_BATTLE_REPORT) {
			LoadBattleReport(param);
		}
	}
	
	public void SendLoadBattleReport(long reportId) {
		UJObject param = UJObject.NewInstance();
		param.PutLong("rid", reportId);
		client.SendRequest(CMD_LOAD_BATTLE_REPORT, param, false);
	}
	
	private void LoadBattleReport(UJObject param) {
		int state = param.GetInt("state");
		// Only state 1 counts as success; on any other state the message is logged and the
		// previous report and display stay as they were.
		if (state != 1) {
			Debug.LogWarning("LoadBattleReport ST: " + state + "/"
				+ param.GetUtfString("msg"));
			return;
		}
		
		report = new BattleReport();		
		report.LoadFromUJObject(param);
		ChangeUIEventArgs argss = new ChangeUIEventArgs();
		argss.Data = report;
		// The callback runs before ShowReportInfo, so the caller gets the data before the panel is
		// drawn and shown.
		QuickCallBack(CALLBACK_CMD_RESPONES, sender, argss);
		ShowReportInfo(report);
	}
	
	protected override UIPanelBase GetBasePanel() {
		return contentPanel;
	}
	
	public void ShowPanel(object sender, Util.ChangeUIEventCallBack callBack
		, long reportId, ChangeUIEventArgs attribute) {
		this.callback = callBack;
		this.sender = sender;
		this.attribute = attribute;
		// Nothing is shown yet; the panel appears only after a successful reply reaches
		// ShowReportInfo.
		SendLoadBattleReport(reportId);
	}
	
	private void ShowReportInfo(BattleReport reportInfo) {
	    report = reportInfo;
	    // Result 1 shows the success button and 2 the failure button; any other value leaves both
	    // buttons as they were.
	    switch (report.Result) {
	        case 1:
                HideTransform(btnSucc.transform, false);
                HideTransform(btnFail.transform, true);
                break;
	        case 2:
                HideTransform(btnSucc.transform, true);
                HideTransform(btnFail.transform, false);
                break;
	        default:
                break;
	    }
	    // The second argument picks the side: 1 for the offense view, 2 for the defense view.
	    sideOffense.Init(report, 1);
	    sideDefense.Init(report, 2);
	    List<Trophies> trophiesList = report.ListTrophies;
	    // When the list is null, the award title and text keep whatever a previous report put
	    // there.
	    if (trophiesList != null) {
            StringBuilder builder = new StringBuilder();
            awardTitle.Text = I18NManager.Instance.GetProp("report.detail.award.title");
            string splitter = "    ";
            for (int i = 0; i < trophiesList.Count; i++) {
                builder.Append(trophiesList[i].ItemName + " : " + trophiesList[i].Count);
                // Index 0 already passes this test, so the first entry sits on its own line and
                // later breaks come after every third entry. With five trophies the lines are
                // entry 0, then entries 1 2 3, then entry 4.
                if (i % 3 == 0) {
                    builder.Append("\n");
                } else {
                    builder.Append(splitter);
                }
            }
            awardText.Text = builder.ToString();
	    }
	    ShowPanel();
	}

}
