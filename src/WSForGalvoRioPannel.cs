/*
 * Runs the same account-screen routing as WSAccountPanel, but its login screen is a WSForGalvoRio.
 * It survives scene loads. In Start it looks up WSAccMgr, calls OnInitOK and starts a login at
 * once. The switch and checked-login flows assign accMgr.OnLogin before calling Login, so the
 * handler set last decides which screen opens. Failures (-1 or -2) show the message in a tip box.
 */
using UnityEngine;

public class WSForGalvoRioPannel : MonoBehaviour
{

	public WSForGalvoRio loginUI;
	public WSRegisterUI registerUI;
	public WSModifyPwdUI modifyPwdUI;
	public WSSwitchAccUI switchAccUI;
	public WSTempAccTipUI tempAccTipUI;
	
	
	private WSAccMgr accMgr;
	
	private UIPanelManager panelManager;
	
	void Awake () {
		panelManager = GetComponent<UIPanelManager>();
		
		DontDestroyOnLoad(this.gameObject); 
	}
	
	
	// Use this for initialization
	void Start () {
		// accMgr is assigned only here, not in Awake, so every method that reads it depends on
		// Start having run.
		accMgr = (WSAccMgr)Object.FindObjectOfType(typeof(WSAccMgr));
		
		accMgr.OnInitOK();
		
		// This login is started without assigning OnLogin, so whatever handler WSAccMgr already
		// holds receives the result.
		accMgr.Login(2,true);
	}
	
	public void OpenLogin(bool showBackBtn){
		Debug.Log("/// OpenLogin "+showBackBtn);
		loginUI.Init();
		if(!string.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsmail)){
			loginUI.email.Text = accMgr.dranenexUser._dranenex_wsmail;
		}
		// A scale of zero hides the back button when showBackBtn is false.
		loginUI.btnBack.transform.localScale = showBackBtn ? Vector3.one : Vector3.zero;
		panelManager.BringIn(loginUI.GetComponent<UIPanel>(),UIPanelManager.MENU_DIRECTION.Right);
	}
	
	private void OnLogin(int resultType, string code, string message){
		// Result types -1 and -2 both count as failure, and the manager's message is shown.
		if(resultType == -1 || resultType == -2){
		    TipBoxCtrl.Instance.Show(message);	
			return ;
		}
		
		loginUI.Init();
		if(!string.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsmail)){
			loginUI.email.Text = accMgr.dranenexUser._dranenex_wsmail;
		}
		panelManager.BringIn(loginUI.GetComponent<UIPanel>(),UIPanelManager.MENU_DIRECTION.Right);
	}
	
	public void OpenLoginWithCheck(bool showBackBtn){
		Debug.Log("/// OpenLoginWithCheck "+showBackBtn);
		
		// The handler must be set before Login, because OpenSwitchAccount writes the same slot.
		accMgr.OnLogin = OnLogin;
		
		accMgr.Login(2,true);
	}
	
	public void OpenRegister(){
		registerUI.Init();
		panelManager.BringIn(registerUI.GetComponent<UIPanel>(),UIPanelManager.MENU_DIRECTION.Right);
	}
	
	public void OpenModifyPwd(){
		modifyPwdUI.Init();
		modifyPwdUI.email.Text= accMgr.dranenexUser._dranenex_wsmail;
		panelManager.BringIn(modifyPwdUI.GetComponent<UIPanel>(),UIPanelManager.MENU_DIRECTION.Right);
	}
	
	public void OpenSwitchAccount(){
		Debug.Log("/// OpenSwitchAccount ");
		
		accMgr.OnLogin = OnSwitchAcc;
		
		accMgr.Login(2,true);
	}
	
	private void OnSwitchAcc(int resultType, string code, string message){
		if(resultType == -1 || resultType == -2){
		    TipBoxCtrl.Instance.Show(message);	
			return ;
		}
		
		switchAccUI.Init();
		panelManager.BringIn(switchAccUI.GetComponent<UIPanel>(),UIPanelManager.MENU_DIRECTION.Right);
	}
	
	public void OpenTempAccTip(){		
		panelManager.BringIn(tempAccTipUI.GetComponent<UIPanel>(),UIPanelManager.MENU_DIRECTION.Right);

	}
	
	public void Logout(){
		WSAccMgr accMgr = (WSAccMgr)Object.FindObjectOfType(typeof(WSAccMgr));
		accMgr.Logout();
		
		// Scene index 1 is loaded by a coroutine on this persistent object after the logout.
		StartCoroutine(Util.LoadScene(1));
	}
	
	public void Dismiss(){
		panelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Left);
	}
	
	public void DetectTempAccTip(int govLevel){
		WSAccMgr accMgr = (WSAccMgr)Object.FindObjectOfType(typeof(WSAccMgr));
		
		// The tip is shown only for an unbound account above level 2. The ScopeHolder flag limits
		// it to once while the flag remains true.
		if(accMgr.dranenexUser._dranenex_isbind == 0 
			&& govLevel > 2){
			if(!ScopeHolder.attr.ContainsKey("ACC-UNBIND-TIP") 
				|| ! (bool)ScopeHolder.attr["ACC-UNBIND-TIP"]){
				ScopeHolder.attr["ACC-UNBIND-TIP"] = true; //只提示一次
				OpenTempAccTip();
			}
		}
	}
	
	public void OnGovBuildingUpgrade(CityBuilding other ,  CityBuilding self){
		// Only a building with PrototypeId 1 passes its level to the tip check.
		if(other.PrototypeId != 1){
			return ;
		}
		
		DetectTempAccTip(other.Level);
	}
	
}
