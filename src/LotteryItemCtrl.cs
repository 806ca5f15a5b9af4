/*
 * Drives one card in the lottery draw: it shows the card's reward icon and count, lets the player
 * rule the card out or restore it, and reacts when the card is picked. Ruling out and restoring
 * move the card 2 units along z, swap the visible buttons, close or open the card's Path so the
 * shuffle skips or includes it, and report plus or minus 10 jade and one ruled-out card to
 * LotteryPanelCtrl. Picking a frame sends the chosen item to LotteryInfo, locks every frame and,
 * half a second later, rotates all cards back to zero with their masks shown.
 */
using UnityEngine;
using System.Collections;
using SelveLix.Data;

public class LotteryItemCtrl : MonoBehaviour {
	private LotteryInfo lotteryInfo;
	private LotteryPanelCtrl lotteryPanelCtrl;
	private LotteryItemCtrl[] lotteryItems;
	public UIButton paiChuBtn;
	public UIButton huiFuBtn;
	public UIButton paiChuText;
	public UIButton mask;
	public UIButton frame;
	public SimpleSprite lotteryPic;
	public SpriteText yiPaiChu;
	public SpriteText huoDeText;
	public GameObject path;
	public GameObject colliderObj;
	public int id;
	public SimpleSprite ico;
	public SpriteText curNum;
	private Texture icoTexture;
	public int itemId;
	public int itemNum;
	public int icoId;
	public int iteLevel;
	/// <summary>
	/// Card state read by the panel: 1 means still in the draw, 2 means ruled out by
	/// OnPaiChuBtnPress, and HuiFuBtn sets it back to 1.
	/// </summary>
	private int state = 1;//1 wei fan  2 fan
	public int State {
		get {
			return state;
		}
	}
	void Start () {
		lotteryInfo = FindObjectOfType (typeof(LotteryInfo)) as LotteryInfo;
		lotteryPanelCtrl = FindObjectOfType (typeof(LotteryPanelCtrl)) as LotteryPanelCtrl;
		lotteryItems = FindObjectsOfType (typeof(LotteryItemCtrl)) as LotteryItemCtrl[];
		huiFuBtn.SetValueChangedDelegate (OnHuiFuBtnPress);
		paiChuBtn.SetValueChangedDelegate (OnPaiChuBtnPress);
		frame.SetValueChangedDelegate (OnFramePress);
		// Keeps the starting atlas texture so LotteryItemIcoAndNum can put it back after a class-7
		// item has replaced it with a single image.
		icoTexture = ico.renderer.materials [0].mainTexture;
		Debug.Log (id);
	}
	
	void Awake () {

	}
	
	/// <summary>
	/// Only cards whose Path is open, that is not ruled out, turn to 180 degrees on y over 1.5 s.
	/// </summary>
	public void RotateLottery () {
		if (path.GetComponent<Path>().open) {
			iTween.RotateTo (this.gameObject, new Vector3 (0, 180, 0), 1.5f);
		}
	}
	
	/// <summary>
	/// Reads reward slot id from lotteryInfo.requireLottery, so Start must already have run to
	/// cache lotteryInfo.
	/// </summary>
	public void LotteryItemIcoAndNum () {
		
		itemId = lotteryInfo.requireLottery [id].id;
		itemNum = lotteryInfo.requireLottery [id].count;
		icoId = lotteryInfo.requireLottery [id].icon;
		iteLevel = lotteryInfo.requireLottery [id].iteLevel;
		Debug.Log ("iteLevel:::::::::" + iteLevel);
		// Items of main class 7 use their own texture loaded by icon number with full-image UVs
		// and show a level line; all other items use a 64x64 cell of the saved atlas picked by
		// icon index and show their count.
		if (lotteryInfo.requireLottery [id].mainClass == 7) {
			Texture2D icoTex = Resources.Load ("general/bag item/" + icoId) as Texture2D;
			ico.renderer.materials [0].mainTexture = icoTex;
			ico.SetUVs (Rect.MinMaxRect (0, 0, 1, 1));
			curNum.Text = string.Format (I18NManager.Instance.GetProp ("general.my.equipment.level"), iteLevel);
		} else {
			ico.renderer.materials [0].mainTexture = icoTexture;
			ico.Setup (64, 64, Util.GetUVByIndex (icoId), new Vector2 (64, 64));
			ico.InitUVs ();
			ico.Unclip ();
			curNum.Text = "" + itemNum;
		}
	}
	
	private void OnHuiFuBtnPress (IUIObject obj) {
		HuiFuBtn ();
	}
	
	/// <summary>
	/// Undoes OnPaiChuBtnPress step for step: state 1, 10 jade refunded, ruled-out count lowered by
	/// one, card moved 2 units back along z and its Path reopened. ShowPanel calls it on every
	/// ruled-out card, so the panel reopens with no card ruled out.
	/// </summary>
	public void HuiFuBtn () {
		state = 1;
		Texture2D lotteryTex = Resources.Load ("pvp/lottery/" + state) as Texture2D;
		lotteryPic.renderer.materials [0].mainTexture = lotteryTex;
		lotteryPanelCtrl.UseJadeAmount (-10);
		lotteryPanelCtrl.CountRuledOut (-1);
		curNum.transform.localPosition = new Vector3 (0, curNum.transform.localPosition.y, -5);
		paiChuBtn.transform.localScale = Vector3.one;
		huiFuBtn.transform.localScale = Vector3.zero;
		paiChuText.transform.localScale = Vector3.zero;
		mask.transform.renderer.enabled = false;
		yiPaiChu.transform.renderer.enabled = false;
		path.GetComponent<Path>().open = true;
		this.transform.position -= new Vector3 (0, 0, 2);
	}
	
	/// <summary>
	/// Rules the card out: the image for state 2 is loaded, 10 jade is added to the cost, and
	/// closing the Path keeps the card out of PlayLottery and RotateLottery.
	/// </summary>
	private void OnPaiChuBtnPress (IUIObject obj) {
		state = 2;
		Texture2D lotteryTex = Resources.Load ("pvp/lottery/" + state) as Texture2D;
		lotteryPic.renderer.materials [0].mainTexture = lotteryTex;
		lotteryPanelCtrl.UseJadeAmount (10);
		lotteryPanelCtrl.CountRuledOut (1);
		curNum.transform.localPosition = new Vector3 (0, curNum.transform.localPosition.y, 0);
		paiChuBtn.transform.localScale = Vector3.zero;
		huiFuBtn.transform.localScale = Vector3.one;
		paiChuText.transform.localScale = Vector3.one;
		mask.transform.renderer.enabled = true;
		yiPaiChu.transform.renderer.enabled = false;
		path.GetComponent<Path>().open = false;
		this.transform.position += new Vector3 (0, 0, 2);
	}
	
	private void OnFramePress (IUIObject obj) {
		// With multi-touch enabled, a press made with anything other than a single touch is
		// ignored.
		if (Input.touchCount != 1 && Input.multiTouchEnabled) {
			return;
		}
		// Disabling every frame collider first makes this the only pick of the draw.
		lotteryPanelCtrl.DisableFrameBtn ();
		lotteryPanelCtrl.AdjustPos (-0.3f);
		// The send carries the panel's running jade cost, which includes 10 for each ruled-out
		// card.
		LotteryInfo.Instance.SendLotteryInfo (itemId, itemNum, lotteryPanelCtrl.useJadeAmount);
		lotteryPanelCtrl.backBtn.transform.localScale = Vector3.one;
		iTween.RotateTo (this.gameObject, Vector3.zero, 0.5f);
		iTween.ScaleAdd (this.gameObject, new Vector3 (0.05f, 0.05f, 0.05f), 0.5f);
		colliderObj.collider.enabled = true;
		paiChuBtn.transform.localScale = Vector3.zero;
		huoDeText.transform.localScale = Vector3.one;
		mask.transform.localScale = Vector3.zero;
		// Runs after the 0.5 s rotation and scale started above have finished.
		StartCoroutine (LateRotateTo ());
	}
	
	public void OnLotteryBtnPressEvent () {
		// Ruled-out cards move their mask 0.3 toward negative z when the lottery button is
		// pressed.
		if (state == 2) {
			mask.transform.position += new Vector3 (0, 0, -0.3f);
		}
		
	}
	
	private IEnumerator LateRotateTo () {
		yield return new WaitForSeconds (0.5f);
		// lotteryItems was found in Start and includes this card, so every card, picked or not,
		// ends at zero rotation with its mask shown.
		foreach (LotteryItemCtrl i in lotteryItems) {
			i.mask.transform.renderer.enabled = true;
			i.mask.transform.localPosition = new Vector3 (0, 0, -0.6f);
			iTween.RotateTo (i.gameObject, Vector3.zero, 0.5f);
		}
	}
	
}
