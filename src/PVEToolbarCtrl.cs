/*
 * Bottom toolbar of the campaign map. Each button that needs a level check first subscribes a
 * one-shot handler to UserManager.OnPlayerInfoLoaded and then calls InitPlayerByAccount(true), so
 * the check runs on freshly loaded player data. Each handler unsubscribes itself before doing
 * anything else. The city button leads to scene 2, the league button to scene 15 or the league
 * list, and the mode buttons reload the map through PVEMapManager.
 */
using UnityEngine;

public class PVEToolbarCtrl : MonoBehaviour {

	public UIButton hardMode;
	public UIButton pveButton;
	public UIButton leagueBtn;
	public UIButton pvpBtnItem;
	public UIButton cityItem;
	public UIPanelBase contentPanel;
	private void Start(){
		// The toolbar starts in normal mode, so only the hard-mode button is visible;
		// HideHardModelbtn swaps the two later.
		pveButton.gameObject.SetActive(false);
		pvpBtnItem.AddValueChangedDelegate(OnPvpBtnPressed);
		cityItem.AddValueChangedDelegate(OnCityPress);
		hardMode.AddValueChangedDelegate(OnHardModePress);
		pveButton.AddValueChangedDelegate(OnPVEPress);
		leagueBtn.SetValueChangedDelegate((obj) => {
			// Declared as null first so that the lambda can refer to itself when unsubscribing.
			System.Action<PlayerInfo> OnLeaguePlayerInfoLoad = null;
			OnLeaguePlayerInfoLoad = (playerInfo) => {
				UserManager.Instance.OnPlayerInfoLoaded -= OnLeaguePlayerInfoLoad;
				
				if(playerInfo.CityLevel < playerInfo.LeagueLevelRestriction){
					TipBoxCtrl.Instance.Show(string.Format(I18NManager.Instance.GetProp("lea.none.have.city.level"),playerInfo.LeagueLevelRestriction));
					return;
				}

				// League membership is read from UserManager's playerInfo, while the level check
				// uses the loaded argument.
				if (UserManager.Instance.playerInfo.HasLeague()) {
					UserManager.leagueId = playerInfo.LeagueId;
					StartCoroutine(Util.LoadScene(15)); 
				}else{
					var leagueCtrl = ResourceLoader.Instance.GetObjectOf<LeagueListManagePanelCtrl>();
					leagueCtrl.ShowPanel();
				}
			};
			UserManager.Instance.OnPlayerInfoLoaded += OnLeaguePlayerInfoLoad;
			UserManager.Instance.InitPlayerByAccount(true);
		});
	}

	private void OnHardModePress(IUIObject obj) {
		Debug.Log("OnHardModePress invoked. obj name:" + obj.name);
		UserManager.Instance.OnPlayerInfoLoaded += OnHardPlayerInfoLoad;
		UserManager.Instance.InitPlayerByAccount(true);
	}

	private void OnHardPlayerInfoLoad(PlayerInfo playerInfo){
		UserManager.Instance.OnPlayerInfoLoaded -= OnHardPlayerInfoLoad;
		// Hard mode needs a CityLevel of at least HardLevelLimit; below that, a tip shows the
		// limit.
		if(playerInfo.CityLevel < playerInfo.HardLevelLimit){
			TipBoxCtrl.Instance.Show(string.Format(I18NManager.Instance.GetProp("hardlevel.none.have.city.level"),playerInfo.HardLevelLimit));
			return;
		}
		// The map reload is skipped if there is no PVEMapManager in the scene.
		PVEMapManager pveMapManager = (PVEMapManager)Object.FindObjectOfType(typeof(PVEMapManager));
		if(pveMapManager != null){
			pveMapManager.LoadPVEHardMode();
		}
	}

	private void OnPVEPress(IUIObject obj) {
		PVEMapManager pveMapManager = (PVEMapManager)Object.FindObjectOfType(typeof(PVEMapManager));
		if(pveMapManager != null){
			pveMapManager.LoadPVEcommon();
		}

	}

	private void OnPvpBtnPressed(IUIObject obj) {
		System.Action<PlayerInfo> OnLeaguePlayerInfoLoad = null;
		OnLeaguePlayerInfoLoad = (playerInfo) => {
			UserManager.Instance.OnPlayerInfoLoaded -= OnLeaguePlayerInfoLoad;
			var levels = playerInfo.CityLevel;
			Debug.Log("govLevel : " + levels);
			// The limit comes from UserManager's playerInfo, not from the loaded argument.
			if(levels < UserManager.Instance.playerInfo.PvpLimitLevel){
				TipBoxCtrl.Instance.Show(string.Format(I18NManager.Instance.GetProp("pvp.msg.no.enough.gov.level"), UserManager.Instance.playerInfo.PvpLimitLevel));
				return;
			}
			SoundManager.Instance.PlayButtonClick(audio);
			var pvpPanelCtrl = PVPManagerPanelCtrl.Instance();
			pvpPanelCtrl.OpenSelf();
			
		};
		UserManager.Instance.OnPlayerInfoLoaded += OnLeaguePlayerInfoLoad;
		UserManager.Instance.InitPlayerByAccount(true);
	}
	
	private void OnCityPress(IUIObject obj) {
		SoundManager.Instance.PlayButtonClick(audio);
		StartCoroutine(Util.LoadScene(2));
	}

	public void ShowPanel() {
		contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
	}

	public void HidePanel() {
		contentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
	}

	/// <summary>
	/// Passing true shows only the normal-mode button; passing false shows only the hard-mode
	/// button.
	/// </summary>
	public void HideHardModelbtn(bool hide){
		hardMode.gameObject.SetActive(!hide);
		pveButton.gameObject.SetActive(hide);
	}
}
