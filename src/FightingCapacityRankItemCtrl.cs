/*
 * Shows one row of the fighting-capacity ranking and tracks whether it is selected. The tab
 * controller passes the row data and a click handler through FlushContent into UpdateContent. The
 * toggle then holds this controller as its Data, so the handler can find the row. SetSelect
 * changes the toggle state and the five labels together.
 */
using UnityEngine;
using SelveLix;
using SelveLix.Data;

public class FightingCapacityRankItemCtrl : AbstractCompCtrl
{	
	/// <summary>
	/// Toggle state indexes for selectMask: 0 is the normal look and 1 the clicked look. IsSelect
	/// checks StateNum against ST_SELECT.
	/// </summary>
	public const int ST_UNSELECT = 0;//对应常态
    public const int ST_SELECT = 1;//对应点击
	
	public SpriteText rankText;
	public SpriteText playerNameText;
	public SpriteText generalNameText;
	public SpriteText generalFightingText;
	public SpriteText fightingText;
    public CustomUIToggle selectMask;
	private EZValueChangedDelegate OnSelectmaskPressed;
	
	private FightingCapacityRankItemData rankItemData;
	
	public FightingCapacityRankItemData RankItemData 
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

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
        this.rankItemData = args.Data as FightingCapacityRankItemData;
        this.OnSelectmaskPressed = args.SendDelegate as EZValueChangedDelegate;
        // Each refill starts unselected, before the handler is attached, so the row does not keep
        // a previous selection.
        selectMask.SetToggleState(FightingCapacityRankItemCtrl.ST_UNSELECT, true);
        // The tab's OnItemSelectChanged reads this Data back to map the clicked toggle to its row
        // controller.
        selectMask.Data = this;
        selectMask.SetValueChangedDelegate(OnSelectmaskPressed);
    }
    private void SetText(bool isSelect)
    {
        // Selected rows get the [#000000] colour prefix. Unselected rows use plain text, where
        // string.Empty + value turns numbers into strings.
        if (isSelect )
        {
            this.rankText.Text = "[#000000]" + rankItemData.Id;
            this.playerNameText.Text = "[#000000]" + rankItemData.CityName;
            this.generalNameText.Text ="[#000000]"+  rankItemData.GeneralName;
            this.generalFightingText.Text = "[#000000]" + rankItemData.GeneralFighting;
            this.fightingText.Text = "[#000000]" + rankItemData.Fighting;
        }
        else
        {
            this.rankText.Text = string.Empty + rankItemData.Id;
            this.playerNameText.Text = string.Empty + rankItemData.CityName;
            this.generalNameText.Text = string.Empty + rankItemData.GeneralName;
            this.generalFightingText.Text = string.Empty + rankItemData.GeneralFighting;
            this.fightingText.Text =  string.Empty + rankItemData.Fighting;

        }
    }
    /// <summary>
    /// needSelect picks state 1 or 0 and the matching text style. force is passed unchanged to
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
