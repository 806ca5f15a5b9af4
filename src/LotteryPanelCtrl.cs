/*
 * Runs the lottery panel: it tracks the jade cost and the count of ruled-out cards reported by
 * each LotteryItemCtrl, and plays the draw when the lottery button is pressed. With four cards
 * ruled out the remaining card is awarded at once; otherwise the cards still in the draw move
 * along their Path and PathMiddle animations and are then swapped to random positions.
 * colliderObj's collider is switched on while the draw plays and off when it ends, and closing
 * leads either to scene 2 or to the battle report panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelveLix.Data;

public class LotteryPanelCtrl : AbstractBasePanelCtrl {
	public SpriteText jadeAmount;
	public SpriteText useJade;
	public UIButton lotteryBtn;
	public UIButton backBtn;
	public UIButton closeBtn;
	public GameObject colliderObj;
	/// <summary>
	/// Running jade cost, 10 per ruled-out card, shown in useJade and compared with
	/// LotteryInfo.Instance.cash before the draw.
	/// </summary>
	public int useJadeAmount;
	public int amountJade;
	private int ruledOutCount;
	private Path[] path;
	private PathMiddle[] pathMiddle;
	private LotteryItemCtrl[] lotteryItemCtrl;
	private BattleReportV2Ctrl battleReportV2Ctrl;
	public List<int> itemNum;
	public List<LotteryItemCtrl> itemList;
	public List<Vector3> itemPos;
	/// <summary>
	/// Cleared by HidePanel and set nowhere else in this class, so ShowPanel sends the lottery
	/// request only on shows before the first hide.
	/// </summary>
	private bool sendA = true;

	protected override void Awake () {
		base.Awake ();
		
	}

	public override void HidePanel () {
		base.HidePanel ();
		sendA = false;
		Input.multiTouchEnabled = true;
	}
	
	public override void ShowPanel () {
		if (sendA) {
			LotteryInfo.Instance.SendLotteryRequest ();
			Input.multiTouchEnabled = false;
		}
		
		// Restoring each ruled-out card refunds its jade and lowers ruledOutCount through
		// HuiFuBtn.
		foreach (LotteryItemCtrl i in lotteryItemCtrl) {
			if (i.State == 2) {
				i.HuiFuBtn ();
			}
		}
		base.ShowPanel ();
	}
	
	public override void Init () {
		base.Init ();
		closeBtn.SetValueChangedDelegate (OnCloseBtnPress);
		backBtn.SetValueChangedDelegate (OnCloseBtnPress);
		lotteryBtn.SetValueChangedDelegate (OnLotteryBtnPress);
		// Init caches every Path, PathMiddle and LotteryItemCtrl in the scene; ShowPanel and the
		// draw loop over these arrays, so Init must run before them.
		path = FindObjectsOfType (typeof(Path)) as Path[];
		pathMiddle = FindObjectsOfType (typeof(PathMiddle)) as PathMiddle[];
		lotteryItemCtrl = FindObjectsOfType (typeof(LotteryItemCtrl)) as LotteryItemCtrl[];
		battleReportV2Ctrl = FindObjectOfType (typeof(BattleReportV2Ctrl)) as BattleReportV2Ctrl;
	}
	
	protected override UIPanelBase GetBasePanel () {
		return transform.GetChild (0).GetComponent<UIPanelBase> ();
	}
	
	/// <summary>
	/// ruledOutCount counts ruled-out cards. At 4, hiding every rule-out button prevents a fifth. At
	/// 3, the buttons come back on the cards still in the draw.
	/// </summary>
	void Update () {
		if (ruledOutCount == 4) {
			lotteryBtn.Text = I18NManager.Instance.GetProp ("pvp.lottery.btn.1");
			for (int i = 0; i < lotteryItemCtrl.Length; i++) {
				if (lotteryItemCtrl [i].paiChuBtn.transform.localScale != Vector3.zero) {
					lotteryItemCtrl [i].paiChuBtn.transform.localScale = Vector3.zero;
					lotteryItemCtrl [i].huoDeText.transform.localScale = Vector3.one;
				}
			}
		} else if (ruledOutCount == 3 && lotteryBtn.transform.localScale != Vector3.zero) {
			// The count-3 branch runs only while the lottery button is still visible, so it stops
			// once the draw has started.
			lotteryBtn.Text = I18NManager.Instance.GetProp ("pvp.lottery.btn.2");
			for (int i = 0; i < lotteryItemCtrl.Length; i++) {
				if (lotteryItemCtrl [i].State == 1) {
					lotteryItemCtrl [i].paiChuBtn.transform.localScale = Vector3.one;
					lotteryItemCtrl [i].huoDeText.transform.localScale = Vector3.zero;
				}
			}
		}
	}
	
	public void UseJadeAmount (int i) {
		useJadeAmount += i;
		useJade.Text = "" + useJadeAmount;
	}
	
	public void CountRuledOut (int i) {
		ruledOutCount += i;
	}
	
	/// <summary>
	/// A visible backBtn means a prize was awarded, so closing loads scene 2; otherwise the panel
	/// returns to the battle report.
	/// </summary>
	private void OnCloseBtnPress (IUIObject obj) {
		Input.multiTouchEnabled = true;
		if (backBtn.transform.localScale == Vector3.one) {
			StartCoroutine (Util.LoadScene (2));
			HidePanel ();
		} else {
			HidePanel ();
			battleReportV2Ctrl.ShowPanel ();
		}
	}
	
	private void OnLotteryBtnPress (IUIObject obj) {
		// A cost above the player's cash shows a tip and leaves the panel unchanged.
		if (useJadeAmount > LotteryInfo.Instance.cash) {
			TipBoxCtrl.Instance.message.Text = I18NManager.Instance.GetProp ("pvp.lottery.panel.tip");
			TipBoxCtrl.Instance.ShowPanel ();
			return;
		}
		// Hiding and disabling the lottery button lets the draw start only once.
		lotteryBtn.transform.localScale = Vector3.zero;
		colliderObj.collider.enabled = true;
		lotteryBtn.collider.enabled = false;
		// With four cards ruled out there is nothing to shuffle: each card in state 1 is flipped,
		// enlarged, turned to 360 half a second later and sent to LotteryInfo as the prize, and
		// showing backBtn makes closing go to scene 2.
		if (ruledOutCount == 4) {
			backBtn.transform.localScale = Vector3.one;   
			Debug.Log ("zhi jie huo qu");
			colliderObj.collider.enabled = false;
			foreach (LotteryItemCtrl i in lotteryItemCtrl) {
				i.OnLotteryBtnPressEvent ();
				if (i.State == 1) {
					i.RotateLottery ();
					iTween.RotateTo (i.gameObject, new Vector3 (0, -180, 0), 1);
					iTween.ScaleAdd (i.gameObject, new Vector3 (0.05f, 0.05f, 0.05f), 0.5f);
					StartCoroutine (LotteryScaleTo (i));
					LotteryInfo.Instance.SendLotteryInfo (i.itemId, i.itemNum, useJadeAmount);
				}
			}
		} else {
			// Otherwise each in-draw card is collected in itemList, with its current position in
			// itemPos and its index in itemNum, ready for RandomPos.
			foreach (LotteryItemCtrl i in lotteryItemCtrl) {
				i.RotateLottery ();
				i.OnLotteryBtnPressEvent ();
				if (i.State == 1) {
					itemList.Add (i);
				}
			}
			for (int i = 0; i < itemList.Count; i++) {
				itemPos.Add (itemList [i].transform.localPosition);
				itemNum.Add (i);
			}
			StartCoroutine (PlayLotteryAnim ());
			// Timing from the press: paths start at 1 s, Path ends its second move at 1 + 3 + 0.6
			// = 4.6 s, and ColliderObjCtrl shuffles at 5.1 s, after the motion has ended.
			StartCoroutine (ColliderObjCtrl ());
		}
	}
	
	private IEnumerator PlayLotteryAnim () {
		yield return new WaitForSeconds (1.0f);
		for (int i = 0; i < path.Length; i++) {
			path [i].PlayLottery ();
		}
		for (int i = 0; i < pathMiddle.Length; i++) {
			pathMiddle [i].PlayLottery ();
		}
	}
	
	private IEnumerator ColliderObjCtrl () {
		yield return new WaitForSeconds (5.1f);
		colliderObj.collider.enabled = false;
		RandomPos ();
	}
	
	private IEnumerator LotteryScaleTo (LotteryItemCtrl i) {
		yield return new WaitForSeconds (0.5f);
		iTween.RotateTo (i.gameObject, new Vector3 (0, 360, 0), 0.5f);
		
	}
	
	/// <summary>
	/// Places item i at the saved position whose index is itemNum[i] once RandomIndex has reordered
	/// itemNum.
	/// </summary>
	private void RandomPos () {
		RandomIndex ();
		for (int i = 0; i < itemList.Count; i++) {
			int count = itemNum [i];
			itemList [i].transform.localPosition = itemPos [count];
		}
	}
	
	
	
	/// <summary>
	/// Moves the first index to the end, then three times moves a random element to the end.
	/// Example with [0,1,2,3]: after the first move [1,2,3,0]; a draw of 1 gives [1,3,0,2].
	/// Random.Range with int arguments excludes the upper bound, so randNum is a valid index.
	/// </summary>
	private void RandomIndex () {
		itemNum.RemoveAt (0);
		itemNum.Add (0);
		for (int i = 0; i < 3; i++) {
			int randNum = Mathf.CeilToInt (Random.Range (0, itemNum.Count));
			int itemId = itemNum [randNum];
			itemNum.RemoveAt (randNum);
			itemNum.Add (itemId);
		}
	}
	
	/// <summary>
	/// Sets the z of the rule-out button and count text on in-draw cards; OnFramePress passes -0.3.
	/// </summary>
	public void AdjustPos (float pos) {
		foreach (LotteryItemCtrl i in lotteryItemCtrl) {
			if (i.State == 1) {
    	  		i.paiChuBtn.transform.localPosition = new Vector3 (2, -44, pos);
    	  		i.curNum.transform.transform.localPosition = new Vector3 (0, -33.68f, pos);
			}
		}
	}
	
	/// <summary>
	/// Called on a pick so no second frame can be pressed.
	/// </summary>
	public void DisableFrameBtn () {
		
		foreach (LotteryItemCtrl i in lotteryItemCtrl) {
			i.frame.collider.enabled = false;
		}
	}
}
