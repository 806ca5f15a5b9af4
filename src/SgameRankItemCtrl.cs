/*
 * Displays one sgame ranking row. UpdateContent casts the event data to SgameRankItemData, keeps
 * it for RankItemData, and writes its Id, CityName, Level and Point into the four labels.
 */
using UnityEngine;

public class SgameRankItemCtrl : AbstractCompCtrl
{
	public SpriteText rankText;
	public SpriteText playerText;
	public SpriteText levelText;
	public SpriteText scoreText;

	private SgameRankItemData rankItemData;

	public SgameRankItemData RankItemData {
		get {
			return this.rankItemData;
		}
	}
	
	protected override void Init ()
	{
		base.Init ();
	}
	
	protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{
	}
	
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		// Data must be an SgameRankItemData; SgameRankTabCtrl.CreateRankItem always passes one.
		this.rankItemData = args.Data as SgameRankItemData;
		
		this.rankText.Text = string.Empty + this.rankItemData.Id;
		this.playerText.Text = string.Empty + this.rankItemData.CityName;
		this.levelText.Text = string.Empty + this.rankItemData.Level;
		this.scoreText.Text = string.Empty + this.rankItemData.Point;
	}
}
