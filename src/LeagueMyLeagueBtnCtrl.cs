/// <summary>
/// Shows a "my league" button that takes the player to their own league map. Init sets the
/// localized label and a click handler. The handler subscribes OnPlayerInfoLoader and asks
/// UserManager to reload player info. OnPlayerInfoLoader unsubscribes itself when it runs. If the
/// player has a league, its id becomes UserManager.leagueId and the league map scene loads.
/// Otherwise a tip is shown, and confirming it returns to the empire city. OpenSelf(have) shows or
/// hides the panel only when its current state differs from the one requested.
/// </summary>
public class LeagueMyLeagueBtnCtrl : AbstractBasePanelCtrl {

	public UIButton myLeagueBtn;


	protected override void Awake() {
		base.Awake ();
	}
	
	protected override UIPanelBase GetBasePanel() {
		return transform.GetChild(0).GetComponent<UIPanelBase>();
	}
	
	public override void Init() {
		base.Init ();
		myLeagueBtn.Text = I18NManager.Instance.GetProp ("lea.toolbar.myleague");

		myLeagueBtn.SetValueChangedDelegate (delegate(IUIObject uiObj) {
			SoundManager.Instance.PlayButtonClick(audio);
//			Jump to my current league
			UserManager.Instance.OnPlayerInfoLoaded += OnPlayerInfoLoader;
			UserManager.Instance.InitPlayerByAccount(true);
		});
	}

	private void OnPlayerInfoLoader(PlayerInfo playerInfo) {
		UserManager.Instance.OnPlayerInfoLoaded -= OnPlayerInfoLoader;
		Debug.Log("OnPlayerInfoLoader : this");
		if(UserManager.Instance.playerInfo.HasLeague()){
			Debug.Log("HasLeague enter it");
			UserManager.leagueId = UserManager.Instance.playerInfo.LeagueId;
			StartCoroutine(Util.LoadScene(GameSceneName.GAME_LEAGUE_MAP));
			
		} else {
			Debug.Log("noneLeague return  city");
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("lea.toolbar.myleague.tip"), delegate(object sender, ChangeUIEventArgs args) {
				StartCoroutine(Util.LoadScene(GameSceneName.GAME_MAIN_EMPIRE_CITY));
			}, this, ChangeUIEventArgs.Empty);
		}
	}

	public override void HidePanel(){
		base.HidePanel ();
	}
	
	public override void ShowPanel(){
		base.ShowPanel ();
	}

	public void OpenSelf(bool have){
		if (this.IsShowing) {
			if (!have) {
				HidePanel();
			}
		} else {
			if (have) {
				ShowPanel();
			}
		}

	}
}
