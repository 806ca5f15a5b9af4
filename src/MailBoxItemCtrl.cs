/*
 * One row of the mail list, bound to a MailReadData. UpdateItem fills the texts and sets the
 * attachment sign. It selects the row when its list position (args.Id) is 0, and wires pressedBtn
 * to the owner's callback with the row as Data. The read icon is a two-state toggle that is
 * switched only when its state differs, and selection is the radio background's Value.
 */
using UnityEngine;

public class MailBoxItemCtrl : AbstractCommonListItemCtrl
{
    /// <summary>
    /// These strings must match the state names configured on isReadBtn.
    /// </summary>
    public const string ST_READ = "read";

	public const string ST_UNREAD = "unread";
	
	public UIRadioBtn background;
	
	public UIButton pressedBtn;
	
	public SpriteText addresserText;

	public SpriteText titleText;

	public SpriteText timeText;

    public UIStateToggleBtn isReadBtn;

    public UIButton appendixSign;
	
	private MailReadData readData ;
	public MailReadData ReadData{
	    get { return readData; }
	}
	
	private EZValueChangedDelegate OnPressedMailEvent;

	protected override void Init(object sender, ChangeUIEventArgs args)
	{

	}

	protected override void UpdateItem(object sender, ChangeUIEventArgs args)
	{
		readData = args.Data as MailReadData;
        OnPressedMailEvent = args.SendDelegate as EZValueChangedDelegate;
        // Setting Data to this row lets the owner's OnSelectBtnPressed cast uiObj.Data back to it.
        pressedBtn.Data = this;
		SetReadMail(readData.ReadMailState);
		addresserText.Text = "[#000000]" + readData.FromCityName;
		titleText.Text = "[#000000]" + readData.Title;
		timeText.Text = "[#000000]" + DateTimeUtil.GetTimeStr(readData.CreateTime, DateTimeUtil.TIME_FORMAT_STYLE.yyyy_MM_dd);

        // Attachment values other than NO_EFFECT and HAS_EFFECT leave the sign as it was.
        switch (readData.Attachment)
        {
            case MailReadData.NO_EFFECT:
                HideTransform(appendixSign.transform, true);
                break;
            case MailReadData.HAS_EFFECT:
                HideTransform(appendixSign.transform, false);
                break;
        }
		
		if (args.Id == 0)
		{
			background.Value = true;
		} else
		{
			background.Value = false;
		}
		
		pressedBtn.SetValueChangedDelegate(OnPressedMailEvent);
	}
	
	private void OnDestroy()
	{
		readData = null;
	}
	
	public void SetReadMail(int state)
	{
	   // Unknown state values change nothing. A known state sets the toggle only if it differs
	   // from the current StateName.
	   switch (state)
		{
		case MailReadData.UNREAD_MAIL_ST :
			if (isReadBtn.StateName != ST_UNREAD)
			{
				needChangeReadMailState(state);
			}
			break;
		case MailReadData.READ_MAIL_ST :
			if (isReadBtn.StateName != ST_READ)
			{
				needChangeReadMailState(state);
			}
			break;
		}
	}

	private void needChangeReadMailState(int state)
	{
		switch(state)
		{
		case MailReadData.UNREAD_MAIL_ST :
			isReadBtn.SetToggleState(ST_UNREAD);
			break;
		case MailReadData.READ_MAIL_ST :
            isReadBtn.SetToggleState(ST_READ);
			break;
		}
	}

	public void SetSelect(bool isSelect)
	{
		// Returns early when the value is already equal, so an unchanged selection is not re-set.
		if (background.Value == isSelect)
			return;
		background.Value = isSelect;
	}
	public bool IsSelect()
	{
		return background.Value;
	}
}
