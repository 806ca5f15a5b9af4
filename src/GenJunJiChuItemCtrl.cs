/*
 * Row control for function entries of type 6 and types 61 to 66. Init sets the name, moves the
 * description block along z and picks a skill icon toggle state from the type. It then fills
 * either the description or the skill bonus, depending on the type and on whether the post is
 * taken. UpdateItem switches the commission button between appoint and dismiss and refreshes the
 * general icon. It also binds the select delegate stored by Init, with the row as the button's
 * data.
 */
using UnityEngine;

public class GenJunJiChuItemCtrl : AbstractCommonListItemCtrl
{
    #region members

    public SpriteText functionName;
    public UIButton commissionBtn;

    public GeneralMyIconCtrl generalMyIconCtrl;

    public GameObject propertyDesObj;
    public SpriteText positionDes;
    public SpriteText skillAdditionDes;
    public SpriteText skillNameDes;
    public UIStateToggleBtn skillImgBtn;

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

        // The z placement depends only on the type, so it is done once here rather than on each
        // refresh.
        processShowDesByFunctionType(function);
        
        // Type 6 and any unlisted type give an empty state name.
        string state = GetSkillImgToogleStateByFunctionType(function);
        skillImgBtn.SetToggleState(state);
        
        switch (function)
        {
            case 6:
                Vector3 propertyDesObjPosition = propertyDesObj.transform.localPosition;

                // Type 6 has no skill line, so its description label is allowed a wider width than
                // in the 61 to 66 rows.
                positionDes.maxWidth = 350f;
                positionDes.Text = funData.Desc;
                break;
            case 61:
            case 62:
            case 63:
            case 64:
            case 65:
            case 66:
				positionDes.maxWidth = 264.6f;

                // The skill name key ends in the type number, so type 62 reads
                // "general.func.item.skill.name.62".
                skillNameDes.Text = I18NManager.Instance.GetProp("general.func.item.skill.name." + function);
                // A taken post shows the bonus as Affect times 100; an empty post shows the
                // description instead. The other label is blanked in each case.
                if (funData.IsTakeOffice)
                {
                    positionDes.Text = string.Empty;
                    skillAdditionDes.Text = string.Format(I18NManager.Instance.GetProp("general.func.item.addition"), funData.Affect * 100);
                }
                else
                {
                    positionDes.Text = funData.Desc;
                    skillAdditionDes.Text = string.Empty;
                }
                break;
        }
    }

    /// <summary>
    /// 通过将领职位类型来获取将领技能图标切换状态
    /// </summary>
    /// <param name="funcType"></param>
    /// <returns></returns>
    public string GetSkillImgToogleStateByFunctionType(int funcType)
    {        
        // Maps 61 to 66 onto "11" to "61": the first digit is the type's last digit and the second
        // is 1, so 63 gives "31".
        switch (funcType)
        {
            case 6:
                return string.Empty;
            case 61:
                return "11";
            case 62:
                return "21";
            case 63:
                return "31";
            case 64:
                return "41";
            case 65:
                return "51";
            case 66:
                return "61";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only z changes; x and y are copied from the current local position. Type 6 sets z to 10,
    /// types 61 to 66 set it to -0.2, and any other type leaves the position untouched.
    /// </summary>
    private void processShowDesByFunctionType(int functionType)
    {
        float customZValue = -0.2f;
        float propertyZValue = 10f;
        Vector3 propertyDesObjPosition = propertyDesObj.transform.localPosition;

        switch (functionType)
        {
            case 6:
                propertyDesObj.gameObject.transform.localPosition = new Vector3(propertyDesObjPosition.x, propertyDesObjPosition.y, propertyZValue);
                break;
            case 61:
            case 62:
            case 63:
            case 64:
            case 65:
            case 66:
                propertyDesObj.gameObject.transform.localPosition = new Vector3(propertyDesObjPosition.x, propertyDesObjPosition.y, customZValue);
                break;
        }
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        funData = args.Data as GenFunctionData;
        // The description labels set in Init are not refreshed here, only the button text and the
        // general icon.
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
