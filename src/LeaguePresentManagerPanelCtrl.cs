/*
 * Controls the resource-transfer panel, which has a single tab, and does all of its network
 * traffic through the shared NetClient. OpenSelf selects the present tab and asks the server for
 * the transfer content of a target city. The reply is parsed into a PageList carrying the title,
 * target id and cap, then passed to the tab through ReloadContent. The tab later calls
 * SendLoadPresenResource with the chosen amounts, and that reply's state and message reach the tab
 * by the same route. Init must run before any send, because it sets the client.
 */
using UnityEngine;
using SelveLix.Data;
using System.Collections.Generic;
using SelveLix;

public class LeaguePresentManagerPanelCtrl : AbstractManagerPanelCtrl
{
	//划拨内容
	public const int CMD_PRESENT_CONTENT = 1731;
	
	//划拨城市资源
	public const int CMD_PRESENT_RES_PLAYER = 1732;
	
	public const int TAB_INDEX_PRESENT = 0;
	
	public UIButton exitButton;
	
	private NetClient client;
	
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	public override void Init ()
	{
		client = SelveLixManager.Instance.Client;
		// Replies whose command is not listed in the OnResponse switch are ignored by this panel.
		client.AddResponseListener (new NetClient.OnResponseDelegate (OnResponse));
		
		exitButton.SetValueChangedDelegate(new EZValueChangedDelegate(OnPressClose));
		
        for(int i = 0;i < allTabCtrls.Length;i++)
        {
            // Tab labels come from localized keys indexed by tab position. For example, tab 0
            // reads "lea.present.tabname.0".
            allTabCtrls[i].SetHoldTabName(I18NManager.Instance.GetProp("lea.present.tabname."+i.ToString()));
        }
		
		SetAllTabValueChangedDelegate ();
		
	}
	
	 
	private void OnResponse (int cmd, UJObject param)
	{
		// A null payload shows an error tip that includes the cmd, and returns before any parsing.
		if (param == null) {
			TipBoxCtrl.Instance.Show ("Response Error. Class LeaguePresentManagerPanelCtrl .cmd:" + cmd);
			return;
		}

		switch (cmd) {
		case CMD_PRESENT_CONTENT:	
			LoadPresentContent (cmd, param);
			break;
		case CMD_PRESENT_RES_PLAYER:	
			LoadPresenResource (cmd, param);
			break;
			
		}
	}
	
	public override void ReloadContent (object sender, ChangeUIEventArgs args)
	{
        // Only tab index 0 is routed. Any other current index leaves the args unused.
        int curIndex = GetCurrentTabIndex();
        switch(curIndex)
        {
        case TAB_INDEX_PRESENT:
			allTabCtrls[0].FlushContent(sender,args);
            break;
        }
	}
	 
	public override void OnPanelCompleteBring1 ()
	{
		// The panel passes 0 once it is fully shown and -1 when dismissal starts, so the two calls
		// bracket the time the panel is visible.
		Util.FindMainCameraAndModifyCullingMask (0);
	}
	
	public override void OnPanelStartDismiss1 ()
	{
		Util.FindMainCameraAndModifyCullingMask (-1);
	}
	
	private void OnPressClose (IUIObject obj)
	{ 
		HidePanel ();
	}
	
	public override void  OnTabChanged (IUIObject uiObj)
	{    
		// Events where the tab's Value is false are ignored, so only a tab that is turning on
		// continues.
		if (!(uiObj as UIPanelTab).Value) {
		    return;
		}
		int curIndex = GetTabIndexByUITab(uiObj as UIPanelTab);
		
       switch(curIndex)
       {
       case TAB_INDEX_PRESENT:
           break;
       }
	}
	
	public override int GetTabIndexByUITab(UIPanelTab tab)
	{
		// The index is found by GameObject name. Only "present tab" is recognized; any other name
		// gives -1.
		switch(tab.name){
		case "present tab":
			return TAB_INDEX_PRESENT;
		default:
			return -1;
		}
	}
	
	/// <summary>
	/// 发送划拨内容请求
	/// </summary>
	/// <param name="tcid"></param>
	public void SendLoadPresentContent(long tcid){
		UJObject param = UJObject.NewInstance ();
		param.PutLong ("tcid", tcid);
		client.SendRequest (CMD_PRESENT_CONTENT, param);
	}
	
	
	
	/// <summary>
	/// 展示划拨内容
	/// </summary>
	/// <param name="cmd"></param>
	/// <param name="param"></param>
	private void LoadPresentContent (int cmd, UJObject param)
	{
		
		

		// A state of -1 shows the server's msg and leaves the tab's current content untouched.
		if (param.GetInt ("state") == -1) {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		}
		
		
		UJArray array = param.GetUJArray("data");
		List<LeaguePresentItemData> list = new List<LeaguePresentItemData>();
		// A missing "data" array leaves the list empty, and the tab then shows its no-content
		// text.
		if(array != null)
		{
			for(int i = 0,imax = array.Size();i < imax;i++)
			{
				LeaguePresentItemData item = new LeaguePresentItemData();
				item.LoadFromUJObject(array.GetUJObject(i));
				list.Add(item);
			}
		}
		
		
		int traresCap = param.GetInt("trarescap");
		string desc = param.GetUtfString("desc");
		long targetCid = param.GetLong("tcid");
		
		// The paging numbers are zero. The three Attr values are boxed, and the tab unboxes them
		// as string, int and long, so their types here must stay as they are.
		PageList<LeaguePresentItemData> pageList = new PageList<LeaguePresentItemData>(0, 0, 0, list);
		pageList.Attr["titleDesc"] = desc;
		pageList.Attr["targetCid"] = targetCid;
		pageList.Attr["traresCap"] = traresCap;
		
		ChangeUIEventArgs args = new ChangeUIEventArgs ();
		args.Data = pageList;
		args.Id = cmd;
		ReloadContent (this, args);
	}
	
	
	/// <summary>
	/// 划拨对象城市资源
	/// </summary>
	/// <param name="tcid"></param>
	public void SendLoadPresenResource(long tcid,List<ConditonData<int,int>> list){
		UJObject param = UJObject.NewInstance ();
		param.PutLong ("tcid", tcid);
		
		UJArray dataArray = UJArray.NewInstance();
		// Each ConditonData becomes an object with id = Type1 and count = Type2. An empty list
		// still sends an empty data array.
		for(int i = 0,imax = list.Count;i < imax;i++)
		{
		    UJObject child = UJObject.NewInstance();
		    child.PutInt("id",list[i].Type1);
		    child.PutInt("count",list[i].Type2);
		    dataArray.AddUJObject(child);
		}
		
		param.PutUJArray("data", dataArray);
		
		client.SendRequest (CMD_PRESENT_RES_PLAYER, param);
	} 
	
	/// <summary>
	/// 划拨对象城市资源返回
	/// </summary>
	/// <param name="cmd"></param>
	/// <param name="param"></param>
	private void LoadPresenResource (int cmd, UJObject param)
	{
		// This reply is not state-checked here. The state rides in Data and the msg in Name, so
		// the tab can show the message and decide whether to refresh.
		int state = param.GetInt ("state");
		string msg = param.GetUtfString("msg");
		ChangeUIEventArgs args = new ChangeUIEventArgs();
		args.Id = cmd;
		args.Name = msg;
		args.Data = state;
		ReloadContent(this, args);
	}
    
    public void OpenSelf(long targetCid)
    {
		// Start is called directly, then the present tab is selected before the request goes out.
		// The panel itself is shown later, by the tab, when the content reply arrives.
		Start ();
		
		TabChangeValue(TAB_INDEX_PRESENT, true);
		
		SendLoadPresentContent(targetCid);
    }
   
}
