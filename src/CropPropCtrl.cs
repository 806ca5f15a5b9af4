/*
 * One entry in the crop list. Init takes a CropProp and a press delegate from args and folds
 * variant type codes into a base resource type. For base types it wires all three buttons to the
 * delegate, shows the cost time and fills the visuals through UpdateHouse. UpdateHouse reads the
 * first condition: a level condition shows a coloured icon and the provided amount with the
 * buttons enabled, while a pid condition shows a gray icon and the condition text with the buttons
 * disabled. Lock types and unknown types get no setup.
 */
using System;
using UnityEngine;
using SelveLix.Data;

public class CropPropCtrl : AbstractCommonListItemCtrl {

    /// <summary>
    /// Text sizes for lowLevelText: big for the provided amount, small for condition text.
    /// </summary>
    public const int FONT_SIZE_BIG = 30;
    public const int FONT_SIZE_SMALL = 22;

    /// <summary>
    /// Base resource type codes; they also name the textures under citycrop/.
    /// </summary>
    private const int TYPE_GOLD = 2;
    private const int TYPE_FOOD = 3;
    private const int TYPE_STONE = 4;
    private const int TYPE_IRON = 5;
    private const int TYPE_WOOD = 6;

    /// <summary>
    /// Variant codes that GetCropPropType folds into gold, food or wood; stone and iron have none.
    /// </summary>
    private const int TYPE_GOLD_EX1 = 14;
    private const int TYPE_GOLD_EX2 = 15;
    private const int TYPE_GOLD_EX3 = 16;
    private const int TYPE_FOOD_EX1 = 17;
    private const int TYPE_FOOD_EX2 = 18;
    private const int TYPE_FOOD_EX3 = 19;
    private const int TYPE_WOOD_EX1 = 20;
    private const int TYPE_WOOD_EX2 = 21;
    private const int TYPE_WOOD_EX3 = 22;

    /// <summary>
    /// Lock codes are the base code plus 100; GetResPic maps them back to the base texture.
    /// </summary>
    private const int TYPE_LOCK_GOLD = 102;
    private const int TYPE_LOCK_FOOD = 103;
    private const int TYPE_LOCK_STONE = 104;
    private const int TYPE_LOCK_IRON = 105;
    private const int TYPE_LOCK_WOOD = 106;

    /// <summary>
    /// Values of the first condition's Type1, used by UpdateHouse.
    /// </summary>
    private const int TYPE_CONDITION_LEVEL = 1;
    private const int TYPE_CONDITION_PID = 2;

    public UIButton backgroudBtn;

    public UIButton inkMarkBtn;

    public UIButton lockPic;

    public SimpleSprite resPic;

    public SpriteText lowLevelText;

    public SpriteText needTimeText;

    [HideInInspector]
    private CropProp cropProp;

    public CropProp CropProp {
        get { return cropProp; }
    }

    /// <summary>
    /// Taken from args.SendDelegate; CropPanelCtrl passes its CropItemBtnPressed.
    /// </summary>
    private EZValueChangedDelegate OnPressedFunction;

    /// <summary>
    /// Example: type 18 folds to food (3), so handlers, cost time and visuals are set. Type 104
    /// (stone, locked) matches no setup branch, so the item keeps its prefab state and gets no
    /// press handler.
    /// </summary>
    protected override void Init(object sender, ChangeUIEventArgs args) {
        this.cropProp = args.Data as CropProp;
        this.OnPressedFunction = args.SendDelegate as EZValueChangedDelegate;
        switch (GetCropPropType(cropProp.Type)) {
            case TYPE_GOLD:
            case TYPE_FOOD:
            case TYPE_STONE:
            case TYPE_IRON:
            case TYPE_WOOD:
                SetAllPressedEvent(OnPressedFunction);
                needTimeText.Text = DateTimeUtil.GetTimeStr(cropProp.CostTime, DateTimeUtil.TIME_FORMAT_STYLE.CHINA_MINUTE_FENZHONG);
                UpdateHouse();
                break;
            case TYPE_LOCK_GOLD:
            case TYPE_LOCK_FOOD:
            case TYPE_LOCK_STONE:
            case TYPE_LOCK_IRON:
            case TYPE_LOCK_WOOD:
            default:
                break;
        }

    }

    /// <summary>
    /// Example: 21 returns 6 and 104 returns 104; codes not listed pass through unchanged.
    /// </summary>
    private int GetCropPropType(int type) {
        switch (type) {
            case TYPE_FOOD:
            case TYPE_FOOD_EX1:
            case TYPE_FOOD_EX2:
            case TYPE_FOOD_EX3:
                return TYPE_FOOD;
            case TYPE_WOOD:
            case TYPE_WOOD_EX1:
            case TYPE_WOOD_EX2:
            case TYPE_WOOD_EX3:
                return TYPE_WOOD;
            case TYPE_GOLD:
            case TYPE_GOLD_EX1:
            case TYPE_GOLD_EX2:
            case TYPE_GOLD_EX3:
                return TYPE_GOLD;
            default:
                return type;
        }
    }

    /// <summary>
    /// Data is set to this item so the press handler can reach the CropPropCtrl and its CropProp.
    /// </summary>
    private void SetAllPressedEvent(EZValueChangedDelegate OnPressed) {
        lockPic.SetValueChangedDelegate(OnPressed);
        inkMarkBtn.SetValueChangedDelegate(OnPressed);
        backgroudBtn.SetValueChangedDelegate(OnPressed);
        lockPic.Data = inkMarkBtn.Data = backgroudBtn.Data = this;
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args) {
        
    }

    public override void OnAppendToList(UIScrollList scrollList, int index) {
        base.OnAppendToList(scrollList, index);
    }

    /// <summary>
    /// Only Conditon[0] is read, so the list must hold at least one entry; a Type1 other than 1 or
    /// 2 leaves the visuals untouched.
    /// </summary>
    private void UpdateHouse() {
        ConditonData<int, string> condition = cropProp.Conditon[0];
        switch (condition.Type1) {
            case TYPE_CONDITION_LEVEL:
                // The texture is chosen by the folded base type, with UVs covering the whole
                // image.
                resPic.renderer.materials[0].mainTexture = GetResPic(GetCropPropType(cropProp.Type), false);
                resPic.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
                lowLevelText.SetCharacterSize(FONT_SIZE_BIG);
                // The green colour prefix marks amounts that include an addition.
                lowLevelText.Text = (cropProp.HasAddition() ? "[#78ff27]" : String.Empty) + String.Format(I18NManager.Instance.GetProp("crop.res.provide.num"), GetProvideNum(cropProp));
                lockPic.Setup(0f, 0f);
                // Assigned through a chained assignment, so every button in the chain ends up
                // enabled and presses reach the delegate.
                backgroudBtn.controlIsEnabled = 
                inkMarkBtn.controlIsEnabled = 
                lockPic.controlIsEnabled = 
                backgroudBtn.controlIsEnabled = true;
                break;
            case TYPE_CONDITION_PID:
                resPic.renderer.materials[0].mainTexture = GetResPic(GetCropPropType(cropProp.Type), true);
                resPic.SetUVs(Rect.MinMaxRect(0, 0, 1, 1));
                lowLevelText.SetCharacterSize(FONT_SIZE_SMALL);
                // The condition's Type2 string is shown as is.
                lowLevelText.Text = condition.Type2;
                // Every button in the chain is disabled, so presses do nothing for this entry.
                backgroudBtn.controlIsEnabled =
                    inkMarkBtn.controlIsEnabled =
                    lockPic.controlIsEnabled =
                    backgroudBtn.controlIsEnabled = false;
                break;
        }
    }

    /// <summary>
    /// Example: with ProvideWood 80 and AdditionRes 0.5, the result is (int)(80 * 1.5) = 120, and
    /// any fraction is dropped by the cast. A type outside the base and lock codes throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private int GetProvideNum(CropProp cropProp) {
        switch (GetCropPropType(cropProp.Type)) {
            case TYPE_FOOD:
                return (int)(cropProp.ProvideFood * (1 + cropProp.AdditionRes));
            case TYPE_GOLD:
                return (int)(cropProp.ProvideGold * (1 + cropProp.AdditionRes));
            case TYPE_IRON:
                return (int)(cropProp.ProvideIron * (1 + cropProp.AdditionRes));
            case TYPE_STONE:
                return (int)(cropProp.ProvideStone * (1 + cropProp.AdditionRes));
            case TYPE_WOOD:
                return (int)(cropProp.ProvideWood * (1 + cropProp.AdditionRes));
            case TYPE_LOCK_FOOD:
                return (int)(cropProp.ProvideFood * (1 + cropProp.AdditionRes));
            case TYPE_LOCK_GOLD:
                return (int)(cropProp.ProvideGold * (1 + cropProp.AdditionRes));
            case TYPE_LOCK_IRON:
                return (int)(cropProp.ProvideIron * (1 + cropProp.AdditionRes));
            case TYPE_LOCK_STONE:
                return (int)(cropProp.ProvideStone * (1 + cropProp.AdditionRes));
            case TYPE_LOCK_WOOD:
                return (int)(cropProp.ProvideWood * (1 + cropProp.AdditionRes));
            default:
                throw new System.ArgumentOutOfRangeException("Crop Type no type with " + cropProp.Type);
        }
    }

    /// <summary>
    /// Example: locked wood (106) with isGray loads "citycrop/6b". The as-cast yields null when the
    /// resource is missing or is not a Texture2D.
    /// </summary>
    private Texture2D GetResPic(int type, bool isGray) {
        int index = type;
        if (type == TYPE_LOCK_GOLD) {
            index = TYPE_GOLD;
        }
        if (type == TYPE_LOCK_FOOD) {
            index = TYPE_FOOD;
        }
        if (type == TYPE_LOCK_STONE) {
            index = TYPE_STONE;
        }
        if (type == TYPE_LOCK_IRON) {
            index = TYPE_IRON;
        }
        if (type == TYPE_LOCK_WOOD) {
            index = TYPE_WOOD;
        }
        return Resources.Load("citycrop/" + index + (isGray ? "b" : String.Empty)) as Texture2D;
    }
}
