/*
 * Shows a tournament bracket from one server reply. Init must run before CreateApplyName because
 * it creates the arrays. CreateApplyName places ranking entries into a 63-slot tree in which slot
 * k's parent is (k-1)/2 and slot 0 is the root. It also sets four reward icons and the root's
 * picture. While isFirst is true it also creates and places the 42 name buttons. Finally it labels
 * the buttons and shows the marker child of each entry whose name matches its parent's slot.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;

public class ArenaManagerOther : AbstractBasePanelCtrl {
	
	public UIButton exitButton;

	public Transform arenaPersonPrefab;
	public Transform[] applyName;
	private ArenaInfo[] arenaInfoArray;
	public Transform applyParent;
	
	public SimpleSprite compionIcon;
	private Texture2D compionPic;
	private ArenaInfo[] rewardsInfo;
	public UIStateToggleBtn[] rewardsIcon;
	
	public Transform positionStart1;
	public Transform positionStart2;
	private NetClient client;
	public bool isFirst = true;
	
	public static ArenaManagerOther Instance ()
	{
		return FindObjectOfType (typeof(ArenaManagerOther)) as ArenaManagerOther;
	}
	protected override void Awake () {
		base.Awake();
	}
	/// <summary>
	/// The null check keeps the listener from being added more than once.
	/// </summary>
	private void AddResponseListener() {
		if(client == null) {
			client =SelveLixManager.Instance.Client;
			client.AddResponseListener(OnResponse);
		}
	}
	
	public override void Init() {
		OnPanelCompleteBring+=OnPanelCompleteBring1;
		OnPanelCompleteDismiss+=OnPanelCompleteDismiss1;
		AddClosePressedDelegate(OnClosePressed);
		// 42 buttons, 63 tree slots and 4 reward entries.
		applyName = new Transform[42];
		arenaInfoArray = new ArenaInfo[63];
		rewardsInfo = new ArenaInfo[4];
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
		// The managed panel is the first child of this object.
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	
	public override void ShowPanel() {
		base.ShowPanel();
	}
	
	public void AddClosePressedDelegate(EZValueChangedDelegate del)
	{
		exitButton.SetValueChangedDelegate(del);
	}
	
	private void OnResponse(int cmd,UJObject param)
	{
		if(param == null)
			return;

		switch(cmd)
		{
			case 100:
				break;
			default:
				break;
		}
	}
	
	public void CreateApplyName(UJObject param)
	{
		UJArray array = param.GetUJArray("array");
		UJArray array2 = param.GetUJArray("data");
		if(array != null && array.Size() > 0)
		{
			for(int i = 0;i < array.Size();i ++)
			{
				ArenaInfo info = new ArenaInfo();
				info.LoadFromUJObjRank(array.GetUJObject(i));
				// Ranking 1 goes to slot 0, the root.
				int index = info.Ranking - 1;
				arenaInfoArray[index] = info;
			}
		}
		if(array2 != null && array2.Size() > 0)
		{
			// Exactly four entries are read, however many the data array holds.
			for(int i = 0;i < 4;i ++)
			{
				ArenaInfo		tmpArenaInfo = new ArenaInfo();
				tmpArenaInfo.LoadFromUJObject(array2.GetUJObject(i));
				// The Display value, as a string, is the toggle state name. The label joins name
				// and count, so "A" with count 5 reads "Ax5".
				rewardsIcon[i].SetToggleState(tmpArenaInfo.Display.ToString());
				rewardsIcon[i].controlIsEnabled = false;
				rewardsIcon[i].spriteText.Text = tmpArenaInfo.Name + "x" + tmpArenaInfo.Count.ToString();
			}
		}
		// An avatar of 0 loads icon 0 from the general folder; any other value N loads
		// avatar/icon_N.
		if(arenaInfoArray[0].Avatar == 0)
		{
			compionPic = Resources.Load("general/icon/" + 0) as Texture2D;
		}
		else
		{
			compionPic = Resources.Load("avatar/icon_" + arenaInfoArray[0].Avatar) as Texture2D;			
		}
		compionIcon.renderer.materials[0].mainTexture = compionPic;
		// The UVs cover the whole loaded texture.
		compionIcon.SetUVs(Rect.MinMaxRect(0,0,1,1));
		
		for(int i = 0; i < applyName.Length;i ++)
		{
			if(isFirst)
			{
				applyName[i] = Instantiate(arenaPersonPrefab,arenaPersonPrefab.position,Quaternion.identity) as Transform;
				applyName[i].name = i.ToString();
				applyName[i].parent = applyParent;
				// Buttons 0 to 15 run down a column, 35 units apart. Buttons 16 to 31 form a
				// second column 930 units to the right. Buttons 32 to 39 are two columns of four,
				// 143 apart, from positionStart1. Buttons 40 and 41 sit 340 apart from
				// positionStart2.
				if(i <= 15)
				applyName[i].position = arenaPersonPrefab.position + Vector3.down * i * 35;
				else if(i >= 16 && i <= 31)
				applyName[i].position = arenaPersonPrefab.position + Vector3.right * 930 + Vector3.down * (i - 16) * 35;
				else if(i >= 32 && i <= 35)
				applyName[i].position = positionStart1.position + Vector3.down * (i - 32) * 143;
				else if(i >= 36 && i <= 39)
				applyName[i].position = positionStart1.position + Vector3.right * 545 + Vector3.down * (i - 36) * 143;
				else 
				applyName[i].position = positionStart2.position + Vector3.right * (i - 40) * 340;
			}
				// Buttons 0 to 31 show slots 31 to 62, and buttons 32 to 39 show slots 7 to 14 (32
				// % 8 + 7 = 7). Buttons 40 and 41 show slots 1 and 2 (40 % 19 - 1 = 1).
				if(i <= 31)
				{
					applyName[i].GetComponent<UIButton>().Text = arenaInfoArray[i + 0 + 31].Name;
				}
				else if(i >= 32 && i <= 39)
				{
					applyName[i].GetComponent<UIButton>().Text = arenaInfoArray[i % 8 + 7].Name;
				}
				else
				{
					applyName[i].GetComponent<UIButton>().Text = arenaInfoArray[i % 19 - 1].Name;
					// Buttons 40 and 41 get their marker when their name equals the root's and is
					// not empty.
					if(arenaInfoArray[i % 19 - 1].Name.Equals(arenaInfoArray[0].Name)&&!arenaInfoArray[i % 19 - 1].Name.Equals(string.Empty))
					{
						try{
							applyName[i].GetChild(0).gameObject.SetActive(true);
						}catch{}
					}
				}					
		}
		// For slots 31 to 62, the marker goes on button i - 31 when the slot's name equals its
		// parent's. For example, slots 31 and 32 both compare with slot 15.
		for(int i = 31;i < arenaInfoArray.Length;i ++)
		{
			int k = (i - 1)/2;
			if(arenaInfoArray[i].Name.Equals(arenaInfoArray[k].Name)&&!arenaInfoArray[i].Name.Equals(string.Empty))
			{
					try{
						applyName[i - 31].GetChild(0).gameObject.SetActive(true);
					}catch{}
			}			
		}
		
		// Slots 7 to 14 compare with parents 3 to 6, and their markers go on buttons 32 to 39.
		for(int i = 7;i < 15;i ++)
		{
			int k = (i - 1)/2;
			if(arenaInfoArray[i].Name.Equals(arenaInfoArray[k].Name)&&!arenaInfoArray[i].Name.Equals(string.Empty))
			{
					try{
						applyName[i + 25].GetChild(0).gameObject.SetActive(true);
					}catch{}
			}			
		}
	}
}
