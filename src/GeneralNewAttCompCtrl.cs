/*
 * Fills one attribute panel from a GeneralAttributeData. It has four base rows (life, defence,
 * attack, up limit) and up to four advanced rows, each a label/value AttributeCompCtrl paired with
 * a progress bar. UpdateContent hides the whole panel when the event carries no such data.
 * Otherwise it shows the panel and, for each row, writes a localized label and the numeric value,
 * each with its own colour tag, then colours and fills the bar from the data using a per-row
 * index. Advanced rows are filled only when their AttributeCompCtrl is assigned, so the same
 * script serves panels with or without them.
 */
using UnityEngine;

public class GeneralNewAttCompCtrl : AbstractCompCtrl
{
    //base
    public AttributeCompCtrl life;
    public UIProgressBar lifeStarBar;
    public AttributeCompCtrl defence;
    public UIProgressBar defenceStarBar;
    public AttributeCompCtrl attack;
    public UIProgressBar attackStarBar;
    public AttributeCompCtrl upLimit;
    public UIProgressBar upLimitStarBar;

    //adv
    public AttributeCompCtrl drill;
    public UIProgressBar drillStarBar;
    public AttributeCompCtrl produce;
    public UIProgressBar produceStarBar;
    public AttributeCompCtrl execute;
    public UIProgressBar executeStarBar;
    public AttributeCompCtrl charm;
    public UIProgressBar charmStarBar;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// A null args and data of any other type both hide the panel, so stale values from an earlier
    /// general are never left visible.
    /// </summary>
    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        if (args == null)
        {
            HideSelf(true);
            return;
        }
        GeneralAttributeData data = args.Data as GeneralAttributeData;
        if (data == null)
        {
            HideSelf(true);
            return;
        }
        HideSelf(false);


        life.LoadContent("[#541b00]" + I18NManager.Instance.GetProp("general.comp.att.life"),
			"[#000000]" + data.HpMax);
        // The same index goes to GetStarColor and GetAbilityWeight, so a bar's colour and fill
        // describe the same ability; every row uses its own fixed index.
        lifeStarBar.SetColor(data.GetStarColor(3));
        lifeStarBar.Value = data.GetAbilityWeight(3);


        defence.LoadContent("[#541b00]" + I18NManager.Instance.GetProp("general.comp.att.defence"),
			"[#000000]" + data.Defence);
		defenceStarBar.SetColor(data.GetStarColor(2));
		defenceStarBar.Value = data.GetAbilityWeight(2);

		attack.LoadContent("[#541b00]" + I18NManager.Instance.GetProp("general.comp.att.attack"), 
			"[#000000]" + data.Attack);
		attackStarBar.SetColor(data.GetStarColor(1));
		attackStarBar.Value = data.GetAbilityWeight(1);

		upLimit.LoadContent("[#541b00]" + I18NManager.Instance.GetProp("general.comp.att.uplimit"), 
			"[#000000]" + data.Uplimit);
		upLimitStarBar.SetColor(data.GetStarColor(4));
		upLimitStarBar.Value = data.GetAbilityWeight(4);
		
		// Each advanced row is independent: an unassigned control skips only that row. Its value
		// comes from a property whose name can differ from the label key, for example Production
		// for produce and Execution for execute.
		if (drill != null)
        {
            drill.LoadContent("[#541b00]" + I18NManager.Instance.GetProp("general.comp.att.drill"), 
				"[#000000]" + data.Drill);
            drillStarBar.SetColor(data.GetStarColor(12));
			drillStarBar.Value = data.GetAbilityWeight(12);
        }

        if (produce != null)
        {
            produce.LoadContent("[#541b00]" + I18NManager.Instance.GetProp("general.comp.att.produce"), 
			"[#000000]" + data.Production);
            produceStarBar.SetColor(data.GetStarColor(11));
			produceStarBar.Value = data.GetAbilityWeight(11);
        }
        if (execute != null)
        {
            execute.LoadContent("[#541b00]" + I18NManager.Instance.GetProp("general.comp.att.execute"), 
				"[#000000]" + data.Execution);
			executeStarBar.SetColor(data.GetStarColor(10));
			executeStarBar.Value = data.GetAbilityWeight(10);
        }
        if (charm != null)
        {
            charm.LoadContent("[#541b00]" + I18NManager.Instance.GetProp("general.comp.att.charm"), 
				"[#000000]" + data.Charm);
			charmStarBar.SetColor(data.GetStarColor(9));
			charmStarBar.Value = data.GetAbilityWeight(9);
        }
    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
    }

    /// <summary>
    /// Hiding and the IsHideSelf check both go through the base class helpers on this component's
    /// own transform, so the two stay consistent.
    /// </summary>
    public void HideSelf(bool hide)
    {
        HideTransform(transform, hide);
    }

    public bool IsHideSelf()
    {
        return IsHideTransform(transform);
    }
}
