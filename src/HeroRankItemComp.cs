/*
 * Fills one row of a ranking list from a PlayerDetailData. UpdateContent writes city name, level,
 * win count and loss count into the four text fields, each behind the same color tag prefix, and
 * blanks all four when the event data is not a PlayerDetailData.
 */
using UnityEngine;

public class HeroRankItemComp : AbstractCompCtrl
{
	public SpriteText playerName;
	public SpriteText level;
	public SpriteText winCount;
	public SpriteText loseCount;
	private int rankId = -1;
	
	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void LoadContent(object sender, ChangeUIEventArgs args)
	{
	}
	protected override void UpdateContent(object sender, ChangeUIEventArgs args)
	{
		 PlayerDetailData playerData = args.Data as PlayerDetailData;
		if (null == playerData)
		{
			ClearContent();
			return;
		}
		playerName.Text = "[#000000]" + playerData.CityName;
		level.Text = "[#000000]" + playerData.Level;
		winCount.Text = "[#000000]" + playerData.WinCount;
		loseCount.Text = "[#000000]" + playerData.LoseCount;
	}
	
	public void ClearContent()
	{
		playerName.Text = string.Empty;
		level.Text = string.Empty;
		winCount.Text = string.Empty;
		loseCount.Text = string.Empty;
	}
}
