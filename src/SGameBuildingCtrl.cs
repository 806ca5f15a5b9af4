using UnityEngine;

/// <summary>
/// City controller of the small-game building. Its finish time is the end of the mini-game cool
/// down: State is 1 while that time lies ahead (TimeTick seconds left, per the part passed), 2
/// once it has passed, and 0 after the entrance panel has started a game. A tap opens the
/// countdown entrance while cooling down, else the entrance that starts a game.
/// </summary>
public class SGameBuildingCtrl : AbstractCityBuildingCtrl {
	private const int STATE_COUNT_DOWN = 1;
	private const int STATE_READY = 2;

	public GameObject selectPivotPrefab;
	public GameObject entrancePanelPrefab;
	public GameObject countDownPanelPrefab;

	public double per;

	private int state = STATE_READY;
	private long timeTick;
	private long coolTotal;
	private AudioSource audioSource;
	private LittleGameEntrancePanel entrancePanel;
	private LittleGameEntrancePanel1 countDownPanel;

	public int State {
		get { return state; }
		set { state = value; }
	}

	public long TimeTick {
		get { return timeTick; }
	}

	public override void Init() {
		base.Init();
		InitCityStyle();
		GameObject selectPivot = Instantiate(selectPivotPrefab.transform.Find("xz_" + selfCityBuilding.PrototypeId).gameObject) as GameObject;
		selectPivot.name = "xz_" + selfCityBuilding.PrototypeId + "_show";
		selectPivotRenderer = selectPivot.renderer;
		selectPivotRenderer.enabled = false;
		// The cool down is counted from the finish time the building was loaded with.
		long left;
		if (Util.QuickJudgeTimeState(selfCityBuilding.FinishTime, out left)) {
			state = STATE_COUNT_DOWN;
			timeTick = left;
			coolTotal = left > 0 ? left : 1;
			per = 0;
		} else {
			state = STATE_READY;
		}
	}

	public override void Start() {
		base.Start();
		audioSource = GetComponent<AudioSource>();
	}

	public override void OnBuildingPressed(IUIObject obj) {
		StartCoroutine(HighlightBuilding());
		SoundManager.Instance.PlayBuildingClick(audioSource, selfCityBuilding.PrototypeId);
		// The mini-game scenes report their score for this city, multiplied by the hall's level.
		ScopeHolder.attr["SGameCityId"] = UserManager.Instance.playerInfo.CityId;
		ScopeHolder.attr["SGameLevel"] = selfCityBuilding.Level;
		if (state == STATE_COUNT_DOWN) {
			if (countDownPanel == null) {
				countDownPanel = (Instantiate(countDownPanelPrefab) as GameObject).GetComponent<LittleGameEntrancePanel1>();
				countDownPanel.sGameBuildingCtrl = this;
			}
			countDownPanel.OpenSelf();
		} else {
			if (entrancePanel == null) {
				entrancePanel = (Instantiate(entrancePanelPrefab) as GameObject).GetComponent<LittleGameEntrancePanel>();
			}
			entrancePanel.OpenSelf();
		}
	}

	protected override void Update() {
		base.Update();
		if (state != STATE_COUNT_DOWN) {
			return;
		}
		long left;
		if (Util.QuickJudgeTimeState(selfCityBuilding.FinishTime, out left)) {
			timeTick = left;
			per = 1.0 - (double)left / coolTotal;
		} else {
			timeTick = 0;
			per = 1.0;
			state = STATE_READY;
		}
	}
}
