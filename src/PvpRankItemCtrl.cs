/*
 * Shows one PvP ranking row. UpdateContent takes a PvpRankItemData from args.Data, keeps it for
 * RankItemData, and writes its id, city name, level, win and loss counts and league name into the
 * row's texts.
 */
using UnityEngine;

public class PvpRankItemCtrl : AbstractCompCtrl {
    public SpriteText rankText;
    public SpriteText playerText;
    public SpriteText levelText;
    public SpriteText winText;
    public SpriteText loseText;
    public SpriteText leagueNameText;

    private PvpRankItemData rankItemData;
    public PvpRankItemData RankItemData {
        get { return rankItemData; }
    }

    protected override void Init()
    {
        base.Init();
    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {

    }

    protected override void Awake() {
		base.Awake();
	}

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        rankItemData = args.Data as PvpRankItemData;
        // Adding string.Empty turns numeric fields into text; the Id field fills the rank column.
        rankText.Text  = string.Empty + rankItemData.Id;
        playerText.Text = string.Empty + rankItemData.CityName;
        levelText.Text = string.Empty + rankItemData.Level;
        winText.Text = string.Empty + rankItemData.WinCount;
        loseText.Text = string.Empty + rankItemData.LoseCount;
        leagueNameText.Text = rankItemData.LeagueName;
    }
}
