/*
 * Drives one row of the queue list: it fills in the name, count and icon from a CityCampArmy and
 * wires the speed-up and cancel buttons to handlers supplied by the panel. It also counts down to
 * the entry's finish time every frame and calls the panel back once when the countdown reaches
 * zero.
 */
using System;
using UnityEngine;

public class DefingQueueItemCtrl : AbstractCommonListItemCtrl
{
	public SpriteText time;
	public SpriteText armyName;
	public SpriteText count;
	public SimpleSprite pic;
	public UIButton disBtn;
	public UIButton cancelBtn;
	[HideInInspector]
	public CityCampArmy dispInfo;
	private Util.UIEventHandler timeEndCallBack;
	private bool inited = false;
	
	protected override void Init(object sender, ChangeUIEventArgs args)
	{
		dispInfo = args.Data as CityCampArmy;
		timeEndCallBack = args.SendDelegate as Util.UIEventHandler;
		armyName.Text = dispInfo.ArmyName;
		count.Text = string.Format(I18NManager.Instance.GetProp("wall.defing.queue.army.count"),dispInfo.Count);
		UnityEngine.Texture2D icon_Texture = UnityEngine.Resources.Load("wall/icon/" + dispInfo.ArmyPrototypeId) as UnityEngine.Texture2D;    
		pic.renderer.material.mainTexture = icon_Texture;
		pic.SetUVs(UnityEngine.Rect.MinMaxRect(0,0,1,1));
		InitTimer();
		disBtn.SetValueChangedDelegate(args.Attachment["speedUpEvent"] as EZValueChangedDelegate);
		// Data points back at this row so the shared button handlers can reach dispInfo.
		disBtn.Data = this;
		disBtn.Text = I18NManager.Instance.GetProp("wall.defing.queue.speedup");
		
		cancelBtn.SetValueChangedDelegate(args.Attachment["cancel"] as EZValueChangedDelegate);
		cancelBtn.Data = this ;
		cancelBtn.Text = I18NManager.Instance.GetProp("wall.defing.queue.cancel");
	}
	
	protected override void UpdateItem (object sender, ChangeUIEventArgs args)
	{
	}
	
	private void OnDestroy()
	{
		dispInfo = null;
		timeEndCallBack = null;
	}
	
	private void Update()
	{
		if(!inited)
		{
			return;
		}
		//倒计时结束检测
		long finishTime = dispInfo.FinishTime;
		long curServerTime = (long)UserManager.curTime ;
		// Remaining time is clamped at zero, so a FinishTime of 1000 and a current time of 1003
		// give -3, which is shown as 0.
		long diff = finishTime - curServerTime;
		if(diff < 0)
		{
			diff = 0;
		}
		time.Text = string.Format(I18NManager.Instance.GetProp("wall.defing.queue.army.time"),DateTimeUtil.GetTimeStr(diff , DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));
		if(diff <= 0)
		{
			// Clearing the flag stops further countdown work, so the callback fires only once per
			// row.
			inited = false;
			if(timeEndCallBack != null)
			{
				timeEndCallBack.Invoke(this,ChangeUIEventArgs.Empty);
			}
		}
	}
	
	public void InitTimer()
	{
		if(!inited)
		{
			inited = true;
		}
	}
}
