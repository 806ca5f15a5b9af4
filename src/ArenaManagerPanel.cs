/*
 * Shows a grid of 32 arena slots and sends the player's pick to the server. Awake adds the
 * response listener. CreateApply reads each slot's state, creates the buttons on the first pass,
 * and sets their toggles and colliders from the "self" slot. OnPressApplyToggle, reached from
 * ArenaBtnAction, sends command 3602. The reply is handled by LoadArenaInfo.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;
using System.Collections.Generic;

public class ArenaManagerPanel : AbstractBasePanelCtrl {
	public const int CMD_CURRENT_INFO = 3602;
	public UIButton exitButton;
	
	public Transform applyPrefab;
	private Transform[] applyArray;
	private ArenaInfo[] arenaArray;
	public Transform applyParent;
	private int stateNum;
	private NetClient client;
	public bool theFirst = false;
	private int dex = 0;
	public bool isFirst = true;
	public string clickBtnName = string.Empty;
	private int num = 32;
	
	public static ArenaManagerPanel Instance ()
	{
		return FindObjectOfType (typeof(ArenaManagerPanel)) as ArenaManagerPanel;
	}
	protected override void Awake () {
		base.Awake();
		AddResponseListener();
	}
	
	private void AddResponseListener() {
		if(client == null) {
			client =SelveLixManager.Instance.Client;
			client.AddResponseListener(OnResponse);
		}
	}
	
	/// <summary>
	/// Init must run before CreateApply, because it creates the 32-entry arrays.
	/// </summary>
	public override void Init() {
		OnPanelCompleteBring+=OnPanelCompleteBring1;
		OnPanelCompleteDismiss+=OnPanelCompleteDismiss1;
		AddClosePressedDelegate(OnClosePressed);
		applyArray = new Transform[32];
		arenaArray = new ArenaInfo[32];
	    base.Init();
	}
	private void OnPanelCompleteDismiss1()
	{
	}
	private void OnPanelCompleteBring1()
	{
	}
	private void OnClosePressed(IUIObject uiObj)
	{
		HidePanel();
	}
	
	public override void HidePanel() {
		base.HidePanel();
	}

	protected override UIPanelBase GetBasePanel() {
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	
	public override void ShowPanel() {
		base.ShowPanel();
	}
	
	public void AddClosePressedDelegate(EZValueChangedDelegate del)
	{
		exitButton.SetValueChangedDelegate(del);
	}
	
	private void LoadFromUJObject (UJObject param) {
		int state = param.GetInt ("state");
		if(state != 1){
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}
		List<ArenaInfo> listNotice = new List<ArenaInfo>();
		UJArray dataArray = param.GetUJArray("array");
		if ((dataArray != null) && (dataArray.Size() > 0)) {
			for (int i =0 ;i<dataArray.Size();i++){
				ArenaInfo tmp = new ArenaInfo();
				tmp.LoadFromUJObject(dataArray.GetUJObject(i));
			}
		}
	}

	private void OnResponse(int cmd,UJObject param)
	{
		if(param == null)
			return;

		switch(cmd)
		{
			case CMD_CURRENT_INFO:
				LoadArenaInfo(CMD_CURRENT_INFO, param);
				break;
			default:
				break;
		}
	}
	
	public void CreateApply(UJObject param)
	{
		UJObject array = param.GetUJObject("array");
		int my = param.GetInt("self");
		if(array!=null&&array.Size()>0)
		{
			for(int i = 0;i< array.Size();i ++)
			{
				ArenaInfo info = new ArenaInfo();
				// Keys are 1-based, so slot 0 reads key "1".
				info.LoadOtherFromUJObject(array,i + 1);
				arenaArray[i] = info;
			}
		}
		for(int i = 0;i < applyArray.Length;i ++)
		{
			// Eight buttons per row, 130 units apart, and rows 140 units apart: i = 10 gives
			// column 2, row 1.
			int x = i % 8;
			int y = i / 8;
			// This local stateNum hides the field of the same name.
			int stateNum=arenaArray[i].StateNum;
			if(isFirst)
			{
				applyArray[i] = Instantiate (applyPrefab, applyPrefab.position, Quaternion.identity) as Transform;
				applyArray[i].position = applyPrefab.position+Vector3.right * x * 130 + Vector3.down * y * 140;
				applyArray[i].parent = applyParent;
				applyArray[i].name = i.ToString();
			}	
			UIStateToggleBtn toggle = applyArray[i].GetComponent<UIStateToggleBtn>();
			toggle.SetToggleState(stateNum);
			
			// When self is 0, every button is clickable and its marker is hidden. Otherwise self
			// is the 1-based slot, so 5 means slot 4: that slot's marker is shown, the other
			// buttons are disabled, and its own button is disabled once its state is at least 1.
			if(my==0)
			{
				try
				{
				applyArray[i].GetComponent<BoxCollider>().enabled = true;
				applyArray[i].GetChild(0).gameObject.SetActive(false);
				}catch{}
			}
			else
			{
				SetBoxColliderFalse(my-1);
				if(arenaArray[my-1].StateNum>=1)
				{
					try
					{
						applyArray[my-1].GetComponent<BoxCollider>().enabled = false;
					}catch{}
				}
			}
			// A slot in state 2 or 3 can never be clicked.
			if(stateNum==2||stateNum==3)
			{
				applyArray[i].GetComponent<BoxCollider>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// This parameter dex hides the field of the same name. The chosen slot's marker is shown, and
	/// every other button's collider is turned off.
	/// </summary>
	public void SetBoxColliderFalse(int dex)
	{
		for(int i = 0;i < applyArray.Length;i ++)
		{
			if(i== dex)
			{
				try
				{
				applyArray[dex].GetChild(0).gameObject.SetActive(true);
				}catch{}
			}
			else
			{
				try
				{
					BoxCollider boxC = applyArray[i].GetComponent<BoxCollider>();
					if (boxC.enabled) {
						boxC.enabled = false;
					}
				}catch{}
			}
		}
	}
	public void OnPressApplyToggle(string uobj)
	{
		clickBtnName = uobj;
		// The id is the button name plus one, so button "7" sends id 8.
		dex = System.Convert.ToInt32(clickBtnName) + 1;
		UJObject obj =UJObject.NewInstance();
		obj.PutInt("id",dex);
		client.SendRequest(CMD_CURRENT_INFO, obj);	
	}
	
	private void LoadArenaInfo(int cmd,UJObject param)
	{
		int state = param.GetInt("state");
		string message = param.GetUtfString("msg");
		// The message is shown and the panel hidden whatever the state. Only on success are the
		// colliders changed.
		TipBoxCtrl.Instance.Show(message);
		HidePanel();
		if(state!=1){
			HidePanel();
			return;
		}

		// Every button except the one that was pressed stops taking clicks.
		for(int i = 0;i < applyArray.Length;i ++)
		{
			if(applyArray[i].name.Equals(clickBtnName))
			{
				try
				{
				}catch{}
			}
			else
			{
				applyArray[i].GetComponent<BoxCollider>().enabled = false;
			}
		}
	}
}
