/*
 * Shows a countdown to an end time on a sprite text, refreshed every frame, and slides the panel
 * out when it reaches zero. Init must run first: it stores the end time, turns on the per-frame
 * update and slides the panel in.
 */
using System;
using UnityEngine;

public class BattleRemainTimeCtrl : UnityEngine.MonoBehaviour
{
	public UIPanelBase contentPanel;
	public SpriteText timeLeft;
	public bool inited;
	public double endTime = -1;

	public  BattleRemainTimeCtrl ()
	{
	}

	public void Init (double endTime)
	{
		this.endTime = endTime;

		inited = true;

		contentPanel.StartTransition (UIPanelManager.SHOW_MODE.RIGHT_TO_LEFT);
	}

	void Update()
	{
		if (inited) {
			double now = UserManager.curTime;
			double time = endTime - now;
		
			// Clamping to zero makes an already passed end time show zero and end the countdown on
			// the same frame.
			if (time < 0) {
				time = 0;
			}

			timeLeft.Text = DateTimeUtil.GetTimeStr (Convert.ToInt64 (time), DateTimeUtil.TIME_FORMAT_STYLE.ENGLISH_COUNT_DOWN);

			if (time == 0) {
				// Clearing the flag first makes OnTimeEnd run only once, until Init is called
				// again.
				inited = false;
				OnTimeEnd ();
			}
		} 
	}

	void OnTimeEnd()
	{
		HidePanel ();
	}

	public void HidePanel()
	{
		contentPanel.StartTransition (UIPanelManager.SHOW_MODE.LEFT_TO_RIGHT);
	}
}
