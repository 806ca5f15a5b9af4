/// <summary>
/// Row control for function entries of type 7 and types 71 to 73. Init sets the name from the type
/// and fills either the description or the bonus text, depending on the type and on whether the
/// post is taken. UpdateItem switches the commission button between appoint and dismiss, shows or
/// clears the assigned general's icon, and binds the select delegate stored by Init, with the row
/// as the button's data.
/// </summary>
public class GenJiangJunFuItemCtrl : AbstractCommonListItemCtrl
{
    #region members

    public SpriteText functionName;
    public UIButton commissionBtn;

    public GeneralMyIconCtrl generalMyIconCtrl;

    public SpriteText positionDes;
    public SpriteText additionValue;
    public SpriteText bigGeneralADBDes;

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
        functionName.Text = I18NManager.Instance.GetProp("general.func.item." + function + ".pic");
        
        // Type 7 shows its description plus one formatted line built from three scaled Affect
        // values. Types 71 to 73 show the scaled addition while the post is taken and the
        // description otherwise. The label not used in each case is blanked, and other types set
        // none of these labels.
        switch (function)
        {
            case 7:
                additionValue.Text = string.Empty;
                positionDes.Text = funData.Desc;
                // The three values are multiplied by 100 and passed unrounded, so the localized
                // format string decides how many decimals appear.
                bigGeneralADBDes.Text = string.Format(I18NManager.Instance.GetProp("general.func.item." + function + ".adb"), funData.Affectma * 100, funData.Affectmd * 100, funData.Affectmh * 100);
                break;
            case 71:
            case 72:
            case 73:
                bigGeneralADBDes.Text = string.Empty;
                if (funData.IsTakeOffice)
                {
                    additionValue.Text = string.Format(I18NManager.Instance.GetProp("general.func.item." + function + ".addition"), funData.Affect*100);
                    positionDes.Text = string.Empty;
                }
                else
                {
                    additionValue.Text = string.Empty;
                    positionDes.Text = funData.Desc;
                }

                break;
        }
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        funData = args.Data as GenFunctionData;
        // Only the button text and the icon change here; the description labels keep what Init
        // set.
        if (funData.IsGenNull())
        {
            commissionBtn.Text = I18NManager.Instance.GetProp("general.func.list.btn.appoint");
            generalMyIconCtrl.FlushContent(this, null);
        }
        else
        {
            commissionBtn.Text = I18NManager.Instance.GetProp("general.func.list.btn.dismiss");
            generalMyIconCtrl.FlushContent(this, new ChangeUIEventArgs(funData.AttData));
        }
        // This runs on every refresh, but the delegate it binds was stored once in Init.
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
