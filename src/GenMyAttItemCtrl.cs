/*
 * A list row for a general's attributes. Init sets up the upgrade-star button once from the
 * attachment and the star data, and every UpdateItem passes its args on to the attribute panel.
 */
using UnityEngine;

public class GenMyAttItemCtrl : AbstractCommonListItemCtrl
{
    public GenMyAttCompCtrl genMyAttCompCtrl;
    public UIButton upgradeStarBtn;

    #region Load
    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        GeneralAttributeData genAttData = args.Data as GeneralAttributeData;

        // With an "upgradeStarBtn" delegate attached, the button is bound to it and enabled only
        // while PstarRemaning is above 0. Without one, a PstarAble of 0 only moves the button to z
        // 6 and leaves its enabled state alone, and any other value disables it.
        if (upgradeStarBtn != null)
        {
            if (args.Attachment != null && args.Attachment["upgradeStarBtn"] != null)
            {
                upgradeStarBtn.SetValueChangedDelegate(args.Attachment["upgradeStarBtn"] as EZValueChangedDelegate);
                if (genAttData.PstarRemaning > 0)
                {
                    upgradeStarBtn.controlIsEnabled = true;
                }
                else
                {
                    upgradeStarBtn.controlIsEnabled = false;
                }
            }
            //0阶就不隐藏了，用户可能升级了，还不知道
            else if (genAttData.PstarAble == 0)
            {
                //升级按钮位置换到后面
                Vector3 upgradeStarBtnPos = upgradeStarBtn.transform.localPosition;
                // x and y are kept; only z is set to 6.
                upgradeStarBtn.transform.localPosition = new Vector3(upgradeStarBtnPos.x, upgradeStarBtnPos.y, 6f);
            }
            else
            {
                upgradeStarBtn.controlIsEnabled = false;
            }
        }
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        // The full args, including the general's data, go to the attribute panel on each refresh.
        genMyAttCompCtrl.FlushContent(sender, args);
    }
    #endregion
}
