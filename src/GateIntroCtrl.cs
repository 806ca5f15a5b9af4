/*
 * Shows a paged intro panel. Init splits the text on '$' into pages, hides the buttons and starts
 * a typewriter coroutine. Tapping the background or the girl button moves to the next page and
 * types it. The ok and cancel buttons appear only after the last page finishes typing. When
 * cancelBtn's Data equals "disable", ok moves to the right with the "btn.ok" label and cancel
 * stays hidden.
 */
using UnityEngine;
using System;
using System.Collections;

public class GateIntroCtrl : MonoBehaviour
{

	public UIButton okeyBtn;
	public UIButton cancelBtn;
	public UIButton bgBtn;
	public UIButton beautifulGirlBtn;
	public PackedSprite moreFlag;
	public SpriteText content;

	private UIPanelBase panel;
	private int curPage;
	private string[] pages;
	private Vector3 oriPos4BtnOk;
	private string info;

	void Start ()
	{	
		this.panel = this.transform.GetChild (0).GetComponent<UIPanelBase> ();	
		this.cancelBtn.SetValueChangedDelegate (OnCancel);
		this.bgBtn.SetValueChangedDelegate (OnPressNext);
		this.beautifulGirlBtn.SetValueChangedDelegate (OnPressNext);
		this.okeyBtn.spriteText.Text = I18NManager.Instance.GetProp ("btn.yes");
		this.cancelBtn.spriteText.Text = I18NManager.Instance.GetProp ("btn.no");
		this.oriPos4BtnOk = this.okeyBtn.transform.localPosition;
	}
	
	private void PosOK2Right()
	{
		this.okeyBtn.spriteText.Text = I18NManager.Instance.GetProp ("btn.ok");
		this.okeyBtn.transform.localPosition = new Vector3(162,-122);
	}
	
	private void PosOk2Center()
	{
		this.okeyBtn.spriteText.Text = I18NManager.Instance.GetProp ("btn.yes");
		this.okeyBtn.transform.localPosition = oriPos4BtnOk;
	}

	public void Init (string info)
	{
		this.info=info;
		// For example, "a$b" gives two pages. Text with no '$' gives one page, so the buttons
		// appear as soon as it has been typed.
		this.pages = this.info.Split ('$');
		this.curPage = 0;
		this.okeyBtn.gameObject.SetActiveRecursively (false);
		this.cancelBtn.gameObject.SetActiveRecursively (false);
		this.moreFlag.gameObject.SetActiveRecursively (false);
		this.panel.StartTransition (UIPanelManager.SHOW_MODE.BringInForward);
		StartCoroutine (TypeText());
	}
	
	private IEnumerator TypeText ()
	{
		content.Text = string.Empty;
		// The more marker shows while further pages remain.
		bool more = (curPage < pages.Length - 1);
		this.moreFlag.gameObject.SetActiveRecursively (more);
		// Capturing the page lets a newer TypeText started by OnPressNext stop this one: once
		// curPage moves on, the old loop breaks at its next character.
		int page = curPage;
		int count = pages [page].Length;
		for (int i = 0; i < count; i++) {
			if (page != curPage) {
				break;
			}
			this.content.Text += pages [page] [i];
			yield return new WaitForSeconds (0.05f);
		}
		// An interrupted earlier run holds a page below the last, so only the run for the final
		// page reveals the buttons.
		if (page == pages.Length - 1) {
			if (null != this.cancelBtn.Data && this.cancelBtn.Data.Equals ("disable")) {
				this.PosOK2Right ();
				this.cancelBtn.gameObject.SetActiveRecursively (false);
				this.okeyBtn.gameObject.SetActiveRecursively (true);
			} else {
				this.PosOk2Center();
				this.okeyBtn.gameObject.SetActiveRecursively (true);
				this.cancelBtn.gameObject.SetActiveRecursively (true);
			}
		}
	}

	private void OnPressNext (IUIObject obj)
	{
		if (curPage < pages.Length - 1) {
			curPage++;
			StartCoroutine (TypeText ());
		}
	}
	
	private void OnCancel (IUIObject obj)
	{
		this.panel.StartTransition (UIPanelManager.SHOW_MODE.DismissBack);
	}

	public void HidePanel ()
	{
		this.panel.StartTransition (UIPanelManager.SHOW_MODE.DismissBack);
	}

}
