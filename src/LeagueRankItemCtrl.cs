/*
 * Fills one league ranking row with the league id, name, admin name, rank and league honour, taken
 * from a LeagueRankItemData passed through FlushContent. The row has no selection state, and every
 * refresh rewrites all labels.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;

public class LeagueRankItemCtrl : AbstractCompCtrl
{	
	public SpriteText idText;
	public SpriteText nameText;
	public SpriteText adminNameText;
	public SpriteText rankText;
	public SpriteText leaHonourText;
	
	private LeagueRankItemData rankItemData;
	
	public LeagueRankItemData RankItemData 
	{
		get
		{
			return rankItemData;
		}
	}

	protected override void Init()
	{
		base.Init();
	}

	protected override void LoadContent (object sender, ChangeUIEventArgs args) 
	{

	}
	
	protected override void Awake ()
	{
		base.Awake();
	}
	
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		this.rankItemData = args.Data as LeagueRankItemData;
		// Numbers are turned into text with Convert.ToString. Names are shown as they are.
		this.idText.Text = System.Convert.ToString(this.rankItemData.LeagueId);
		this.nameText.Text = this.rankItemData.LeagueName;
		this.adminNameText.Text = this.rankItemData.AdminName;
		this.rankText.Text = System.Convert.ToString(this.rankItemData.Id);
		this.leaHonourText.Text = System.Convert.ToString(this.rankItemData.LeaHonour);
	}
}
