/*
 * Shows one general waiting for treatment, with name, level, HP bar and a countdown to EndTime.
 * Init takes its data, the treat-button handler and an end-of-timer callback from the args. Update
 * then ticks the countdown every frame. When the countdown reaches zero, the callback fires once
 * with this item's GameObject.
 */
using UnityEngine;
using System;

public class GeneralTreatItemCtrl : AbstractCommonListItemCtrl
{
	public delegate void TimerTaskEndDelegate(GameObject sender);
	
	public SpriteText genName;
	
	public SpriteText genLevel;
	
	public SpriteText treatTime;
	
	public UIProgressBar lifeBar;

	public AttributeCompCtrl lifeBarLabel;
	
	public UIButton treatBtn;
	
	 private GeneralTreatData treatData;
	
	 private bool timeRunner = false;
	
	 public TimerTaskEndDelegate OnTimerTaskEnd;

	 private EZValueChangedDelegate treatFunction;
	
	public GeneralTreatData TreatData {
		get {
			return this.treatData;
		}	
	}

	protected override void Init (object sender, ChangeUIEventArgs args)
	{
		treatData = args.Data as GeneralTreatData;
		
		treatFunction = args.SendDelegate as EZValueChangedDelegate;
		
		// args.Attachment must contain the key callback, because the dictionary indexer throws on
		// a missing key. GeneralTreatPanelCtrl.CreateTreatListItem supplies it.
		OnTimerTaskEnd = args.Attachment["callback"] as TimerTaskEndDelegate;
		
		this.treatBtn.Text = I18NManager.Instance.GetProp("general.treat.item.treatbtn");
		
		// Storing this in the button's Data lets the shared handler find out which item was
		// pressed.
		this.treatBtn.Data = this;
		
		this.treatBtn.SetValueChangedDelegate(treatFunction);
		
		genName.Text = "[#000000]"+treatData.Name;
		
		genLevel.Text = string.Format(I18NManager.Instance.GetProp("general.my.content.genlevel"),treatData.Level);
		
		this.lifeBarLabel.LoadContent( I18NManager.Instance.GetProp("general.recruit.content.life"),
					string.Format(I18NManager.Instance.GetProp("general.recruit.content.expformat"),
						treatData.CurHp, treatData.MaxHp)
				);
		
		// This is float division. For example, 30 of 120 HP gives a bar value of 0.25.
		lifeBar.Value = Convert.ToSingle(treatData.CurHp) / Convert.ToSingle(treatData.MaxHp);
		
		timeRunner = true;
	}
	
	protected override void UpdateItem (object sender, ChangeUIEventArgs args)
	{
	}
	
	private void Update()
	{
		if (!timeRunner)
			return;
		
		double systemTimes = UserManager.curTime;
		
		double ovTimes = Convert.ToDouble(treatData.EndTime);
		
		// Remaining seconds are EndTime minus the client clock, rounded down and clamped at zero.
		// For example, an EndTime of 1000 at a time of 940.6 gives 59.4, which becomes 59.
		double revTimes = ovTimes - systemTimes;
		
		revTimes = Math.Floor(revTimes );
		
		if(revTimes < 0)
		{
			revTimes = 0;
		}
		
		treatTime.Text = "[#000000]"+ DateTimeUtil.GetTimeStr(Convert.ToInt64(revTimes),DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);
		
		// Clearing timeRunner before invoking the callback makes sure the callback fires only
		// once, even though Update keeps being called.
		if(revTimes == 0.0)
		{
			timeRunner = false;
			if(OnTimerTaskEnd != null)
			{
				OnTimerTaskEnd(this.gameObject);
			}
		}
	}
}
