/*
 * Displays one queued army in a list with its name, count, icon and a countdown to its finish
 * time, plus speed-up and cancel buttons. Init wires both buttons to delegates from
 * args.Attachment, with the item itself as Data, and starts the timer; Update then refreshes the
 * countdown every frame.
 */
using System;

using UnityEngine;




public class PricQueueItemCtrl : AbstractCommonListItemCtrl
{
	public SpriteText time;
	
	public SpriteText armyName;
	
	public SpriteText count;
	
	public SimpleSprite pic;
	
	public UIButton disBtn;
	
	public UIButton cancelBtn;
	
	private Util.UIEventHandler timeEndCallBack;

	[HideInInspector]
	private CityCampArmy dispInfo;

	public CityCampArmy DispInfo
	{
		get {
			return dispInfo;
		}
	}
	
	protected override void Init(object sender, ChangeUIEventArgs args)
	{
		dispInfo = args.Data as CityCampArmy;
		timeEndCallBack = args.SendDelegate as Util.UIEventHandler;
		armyName.Text = dispInfo.ArmyName;
		count.Text = string.Format(I18NManager.Instance.GetProp("disp.queue.army.count"), dispInfo.Count);

		disBtn.Data = this;

		pic.Setup(90f, 90f, Util.GetUVByArmyPrototypeId(dispInfo.ArmyPrototypeId), new Vector2(90f, 90f));
		pic.InitUVs();
		pic.Unclip();
		
		InitTimer();
		
		// args.Attachment must hold the speedUpEvent and cancel entries.
		disBtn.SetValueChangedDelegate(args.Attachment["speedUpEvent"] as EZValueChangedDelegate);
		
		disBtn.Data = this;
		disBtn.Text = I18NManager.Instance.GetProp("disp.queue.speedup");
		
		cancelBtn.SetValueChangedDelegate(args.Attachment["cancel"] as EZValueChangedDelegate);
		cancelBtn.Data = this;
		cancelBtn.Text = I18NManager.Instance.GetProp("disp.queue.cancel");
	}

	protected override void UpdateItem(object sender, ChangeUIEventArgs args)
	{
		
	}

    bool inited;

    private void Update()
    {
        if (!inited)
            return;

        // Remaining seconds, rounded down and held at 0 at the lowest: a finish time of 1000 with
        // the clock at 940.4 shows 59.
        double tmp = UserManager.curTime;
        double tmp1 = Convert.ToDouble(dispInfo.FinishTime);
        double delta = tmp1 - tmp;
        delta = Math.Floor(delta);

        if (delta < 0)
            delta = 0;

        time.Text = string.Format(I18NManager.Instance.GetProp("disp.queue.army.time"), DateTimeUtil.GetTimeStr(Convert.ToInt64(delta), DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN));

        // At zero the timer stops and the callback fires once; InitTimer must be called again to
        // restart it.
        if (delta <= 0)
        {
            this.inited = false;

            if (timeEndCallBack != null)
            {
                timeEndCallBack(this, ChangeUIEventArgs.Empty);
            }
        }
    }
	
	public void InitTimer()
	{
        if (!inited)
            inited = true;
	}

    void OnDestroy()
    {
        dispInfo = null;
        timeEndCallBack = null;
    }
}
