/*
 * Renders one league event row: the message text, a formatted time, and a vertical layout that
 * adjusts to how many lines the message takes.
 */
using UnityEngine;

public class LeagueManageEventListItemCtrl : AbstractCommonListItemCtrl
{
	public const int BACKGROUND_HEIGHT = 23;
	public const int LINE_COUNT_2_OFFSET = 10;

	public AttributeCompCtrl timeAtt;
	public SpriteText message;

	public Transform contentMover;
	public Transform lineMover;

	protected LeagueManageEventListItemData data;

	public LeagueManageEventListItemData Data {
		get {
			return this.data;
		}
	}

	protected override void Init (object sender, ChangeUIEventArgs args)
	{
		data = args.Data as LeagueManageEventListItemData;

		message.Text = data.Message;
        Vector3 pos;
		int disrow = message.GetDisplayLineCount();
		// Each extra display line adds 23 units, split between the two movers by integer halving.
		// Two lines give an offset of 23, so the content moves up 11 and the divider down 11; one
		// line moves nothing.
		int offset = (disrow-1) * BACKGROUND_HEIGHT;

		pos = contentMover.localPosition;
		contentMover.localPosition = new Vector3(pos.x, pos.y + offset / 2, pos.z);
		pos = lineMover.localPosition;
		lineMover.localPosition = new Vector3(pos.x, pos.y - offset / 2, pos.z);

		timeAtt.LoadContent(I18NManager.Instance.GetProp("lea.manage.event.item.time"), DateTimeUtil.GetTimeStr(data.GenTime, DateTimeUtil.TIME_FORMAT_STYLE.str_yyyy_MM_dd_HH_mm_ss));
	}

	protected override void UpdateItem (object sender, ChangeUIEventArgs args)
	{

	}
}
