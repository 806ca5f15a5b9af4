/*
 * Floating bubble button that follows a transform through BillboardCtrl. Show plays the bubble
 * animation from a random frame and restores the click area. Hide stops the animation, scales the
 * button to zero so it takes no clicks, and disables every child renderer. Awake caches
 * BillboardCtrl, so OpenSelf must come after Awake.
 */
using SelveLix.Data;
using UnityEngine;
public class BubbleButtonCtrl : MonoBehaviour {
	public const int RandomFrameMax = 4; // 随机数范围

	public UIButton maskPressedBtn;
	public PackedSprite bubbleAnimation;

	// 组件
	// Components
	private BillboardCtrl billboardCtrl;

	private bool isShowing = true;

	public bool IsShowing
	{
		get
		{
			return isShowing;
		}
	}

	private void Awake(){
		billboardCtrl= this.GetComponent<BillboardCtrl>();
	}
	private void Start(){
	}

	// public方法
	// public methods
	public void OpenSelf(Transform follow,Vector3 delta,EZValueChangedDelegate btnPressedEvent)
	{
		maskPressedBtn.SetValueChangedDelegate(btnPressedEvent);
		billboardCtrl.Init(follow,delta);
	}

	public void Show()
	{
		bubbleAnimation.PlayAnim(0);
		// A random start frame bounded by RandomFrameMax keeps several bubbles from animating in
		// step.
		bubbleAnimation.animations[0].SetCurrentFrame(Util.GetRandomInt(0, RandomFrameMax));
		maskPressedBtn.transform.localScale = Vector3.one; // 恢复点击区域
		SetShow(true);
	}

	// 隐藏
	public void Hide()
	{
		bubbleAnimation.StopAnim();
		maskPressedBtn.transform.localScale = Vector3.zero; // 不再响应点击
		SetShow(false);
	}

	// 设置泡泡显示或者隐藏
	private void SetShow(bool enabled)
	{
		// The true argument includes inactive children, so hidden parts are switched as well.
		Renderer[] renderers = transform.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer renderer in renderers)
		{
			renderer.enabled = enabled;
		}
		isShowing = enabled;
	}
}
