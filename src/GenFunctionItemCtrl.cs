/*
 * Drives one row of the general function list. Init sets the fixed texts once from the row's
 * function type, building localized keys from that number, and keeps the select delegate from the
 * args. UpdateItem refreshes the state-dependent part, switching between the appoint layout and
 * the dismiss layout depending on whether a general is assigned. It then binds the commission
 * button to the stored delegate, with the row itself as the button's data.
 */
using UnityEngine;

public class GenFunctionItemCtrl : AbstractCommonListItemCtrl
{
    #region members

    public SpriteText functionName;
    public UIButton commissionBtn;

    public GeneralMyIconCtrl generalMyIconCtrl;

    public Transform[] stateTrans;

    public SpriteText contentDesc;
    public AttributeCompCtrl effectAtt;
    public AttributeCompCtrl expAtt;
    public SpriteText expDesc;


    private EZValueChangedDelegate commissionBtnFunction;
    private GenFunctionData funData;
    private EZValueChangedDelegate OnSelectFunction;

    #endregion
    public GenFunctionData FunData
    {
        get
        {
            return funData;
        }
    }
    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        funData = args.Data as GenFunctionData;
        var function = funData.FuncType;
        this.OnSelectFunction = args.SendDelegate as EZValueChangedDelegate;

        // Only types 1 to 4 get texts here; any other type leaves the labels as they were.
        switch (function)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                // Keys are built from the type number, so type 2 reads "general.func.item.2.pic".
                functionName.Text = I18NManager.Instance.GetProp("general.func.item." + function + ".pic");
                contentDesc.Text = I18NManager.Instance.GetProp("general.func.item." + function + ".condesc");
                effectAtt.SetLeftText(I18NManager.Instance.GetProp("general.func.item." + function + ".proadd"));
                expAtt.SetLeftText(I18NManager.Instance.GetProp("general.func.item.exp.gen.left"));
                break;
        }
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        funData = args.Data as GenFunctionData;
        // stateTrans[0] is shown for an empty post and stateTrans[1] for a filled one, so the
        // array needs at least two entries.
        if (funData.IsGenNull())
        {
            commissionBtn.Text = I18NManager.Instance.GetProp("general.func.list.btn.appoint");
            HideTransform(stateTrans[0], false);
            HideTransform(stateTrans[1], true);
            generalMyIconCtrl.FlushContent(this, null);
        }
        else
        {
            commissionBtn.Text = I18NManager.Instance.GetProp("general.func.list.btn.dismiss");
            HideTransform(stateTrans[0], true);
            HideTransform(stateTrans[1], false);
            // Affect is scaled to a percentage and truncated by the int cast, so 0.155 is shown as
            // 15.
            effectAtt.SetRightText(string.Format(I18NManager.Instance.GetProp("general.func.item.pro.right"), (int)(funData.Affect * 100)));
            generalMyIconCtrl.FlushContent(this, new ChangeUIEventArgs(funData.AttData));
        }

        expAtt.SetRightText(string.Format(I18NManager.Instance.GetProp("general.func.item.exp.gen.right"), funData.ExpUpAmount));
        expDesc.Text = I18NManager.Instance.GetProp("general.func.item.desc");
        // OnSelectFunction is set only in Init, so the binding here relies on Init having run
        // before UpdateItem. The button's data is this row, giving the delegate access to FunData,
        // IsNoneFuntion and GetFunctionType.
        commissionBtn.Data = this;
        commissionBtn.SetValueChangedDelegate(OnSelectFunction);
    }

    public bool IsNoneFuntion()
    {
        return funData.IsGenNull();
    }

    public int GetFunctionType()
    {
        return funData.FuncType;
    }
}
