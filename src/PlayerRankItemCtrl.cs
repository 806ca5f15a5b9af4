/*
 * Shows one player ranking row with rank, city name, level, position, fame and league, and tracks
 * whether selectMask marks it as selected. The tab hands in the row data and a click handler
 * through FlushContent. The toggle carries this controller as Data, so the handler can identify
 * the row. SetSelect changes the toggle state and the text style together.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;

public class PlayerRankItemCtrl : AbstractCompCtrl
{	
	/// <summary>
	/// Toggle state indexes. IsSelect compares StateNum against ST_SELECT.
	/// </summary>
	public const int ST_UNSELECT = 0;//对应常态
    public const int ST_SELECT = 1;//对应点击
	
	public SpriteText rankText;
	public SpriteText playerText;
	public SpriteText levelText;
	public SpriteText positionText;
	public SpriteText fameText;
	public SpriteText leagueNameText;
    public CustomUIToggle selectMask;
	private EZValueChangedDelegate OnSelectmaskPressed;
	
	private PlayerRankItemData rankItemData;
	
	public PlayerRankItemData RankItemData 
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

    protected override void LoadContent(object sender, ChangeUIEventArgs args) 
	{

	}
	
	protected override void Awake ()
	{
		base.Awake();
	}
	
	/// <summary>
	/// Binds data and the handler, and fills the fields in the unselected style.
	/// </summary>
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
		this.rankItemData = args.Data as PlayerRankItemData;
        this.OnSelectmaskPressed = args.SendDelegate as EZValueChangedDelegate;
        selectMask.SetToggleState(PlayerRankItemCtrl.ST_UNSELECT, true);
        selectMask.Data = this;
        selectMask.SetValueChangedDelegate(OnSelectmaskPressed);
        // The text style follows the toggle state, which is read after the reset above.
        SetText(IsSelect());
	}

    private void SetText(bool isSelect)
    {
        // Selected text carries the [#000000] colour tag. Unselected text uses string.Empty +
        // value to turn numbers into strings, and LeagueName is used as is.
        if (isSelect)
        {
            this.rankText.Text = "[#000000]" + this.rankItemData.Id;
            this.playerText.Text = "[#000000]" + this.rankItemData.CityName;
            this.levelText.Text =  "[#000000]" +this.rankItemData.Level;
            this.positionText.Text = "[#000000]" + this.rankItemData.Position;
            this.fameText.Text = "[#000000]" + this.rankItemData.Fame;
            this.leagueNameText.Text = "[#000000]" +this.rankItemData.LeagueName;
        }
        else
        {
            this.rankText.Text = string.Empty + this.rankItemData.Id;
            this.playerText.Text = string.Empty + this.rankItemData.CityName;
            this.levelText.Text =  string.Empty +this.rankItemData.Level;
            this.positionText.Text = string.Empty + this.rankItemData.Position;
            this.fameText.Text = string.Empty + this.rankItemData.Fame;
            this.leagueNameText.Text = this.rankItemData.LeagueName;
        }
    }
    /// <summary>
    /// needSelect picks state 1 or 0 and the matching style. force is passed unchanged to
    /// SetToggleState.
    /// </summary>
    public void SetSelect(bool needSelect, bool force)
    {
        this.selectMask.SetToggleState(needSelect ? ST_SELECT : ST_UNSELECT, force);
        SetText(needSelect);
    }

    public bool IsSelect()
    {
        return this.selectMask.StateNum == ST_SELECT;
    }
}
