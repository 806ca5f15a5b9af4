/*
 * Moves a camera along an iTween path using one progress value from 0 to 1. Each frame it puts
 * this object at that fraction of movePath and lookTarget at the same fraction of lookPath, then
 * turns the camera toward that look point. SlideTo animates the progress with an iTween value
 * tween. The tween's onupdate callback, SlidePercentage, stores each value and passes it on to any
 * registered listeners. SetPathInfo must supply all three path inputs before Update moves
 * anything.
 */
using System;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public delegate void SlidePercentageDelegate(float p);

	public Transform[] movePath;

	public Transform[] lookPath;

	public Transform lookTarget;

	public float percentage;

	private CameraController.SlidePercentageDelegate OnPercentageChanged;

	public float slideTime = 1.5f;

	private void Update()
	{
		// Until all three are set, the camera stays where it is.
		if (this.movePath != null && this.lookPath != null && this.lookTarget != null)
		{
			iTween.PutOnPath(base.gameObject, this.movePath, this.percentage);
			iTween.PutOnPath(this.lookTarget, this.lookPath, this.percentage);
			base.transform.LookAt(iTween.PointOnPath(this.lookPath, this.percentage));
		}
	}

	public void SetPathInfo(Transform[] movePoints, Transform[] lookPoints, Transform target)
	{
		this.movePath = movePoints;
		this.lookPath = lookPoints;
		this.lookTarget = target;
	}

	public void SlideTo(float startPer, float endPer)
	{
		// Stops any running tween on this object first, so an older slide does not keep writing
		// percentage alongside the new one.
		iTween.Stop(base.gameObject);
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			startPer,
			"to",
			endPer,
			"time",
			this.slideTime,
			"easetype",
			iTween.EaseType.easeInOutCubic,
			"onupdate",
			"SlidePercentage"
		}));
	}

	public void AddSlidePercentageDelegate(CameraController.SlidePercentageDelegate del)
	{
		// Listeners are chained, so each one is called with every progress value.
		this.OnPercentageChanged = (CameraController.SlidePercentageDelegate)Delegate.Combine(this.OnPercentageChanged, del);
	}

	public void SetSlidePercentageDelegate(CameraController.SlidePercentageDelegate del)
	{
		this.OnPercentageChanged = (CameraController.SlidePercentageDelegate)Delegate.Combine(this.OnPercentageChanged, del);
	}

	public void RemoveSlidePercentageDelegate(CameraController.SlidePercentageDelegate del)
	{
		this.OnPercentageChanged = (CameraController.SlidePercentageDelegate)Delegate.Remove(this.OnPercentageChanged, del);
	}

	private void SlidePercentage(float p)
	{
		// iTween calls this by name on each tween step, and Update applies the stored value on the
		// next frame.
		this.percentage = p;
		if (this.OnPercentageChanged != null)
		{
			this.OnPercentageChanged(p);
		}
	}
}
