/*
 * Fills a general's attribute panel in LoadContent. The same args are passed to the attribute
 * control and the icon control. The name and level get a black colour tag, and health and
 * experience each get a label, formatted from the current and maximum values, plus a bar set to
 * their ratio. UpdateContent does nothing, so new values show only after another load.
 */
using UnityEngine;
using System;

public class GenMyAttCompCtrl : AbstractCompCtrl
{
    public GeneralMyIconCtrl generalMyIconCtrl;

    public GeneralNewAttCompCtrl genAttCompCtrl;
    public AttributeCompCtrl nameAndLevel;
    //血量
    public UIProgressBar lifeBar;
    public AttributeCompCtrl lifeBarLabel;
    //经验
    public UIProgressBar expBar;
    public AttributeCompCtrl expBarLabel;

    #region Load
    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
        // args.Data must be a GeneralAttributeData; the name, level, HP and experience all come
        // from it.
        GeneralAttributeData genAttData = args.Data as GeneralAttributeData;

        genAttCompCtrl.FlushContent(sender, args);
        generalMyIconCtrl.FlushContent(sender, args);

        nameAndLevel.LoadContent("[#000000]" + genAttData.Name, "[#000000]lv" + genAttData.Level);

        //血量利条
        lifeBarLabel.LoadContent(I18NManager.Instance.GetProp("general.recruit.content.life"), string.Format(I18NManager.Instance.GetProp("general.recruit.content.expformat") , genAttData.HpNow, genAttData.HpMax));
        // The bar value is current over maximum, so 300 of 1200 HP gives 0.25. Both values are
        // converted to float first, so the division keeps the fraction.
        lifeBar.Value = Convert.ToSingle(genAttData.HpNow) / Convert.ToSingle(genAttData.HpMax);

        //经验条
        expBarLabel.LoadContent(I18NManager.Instance.GetProp("general.recruit.content.exp"), string.Format(I18NManager.Instance.GetProp("general.recruit.content.expformat") , genAttData.ExpNow, genAttData.ExpMax));
        // The experience bar follows the same ratio, for example 50 of 200 gives 0.25.
        expBar.Value = Convert.ToSingle(genAttData.ExpNow) / Convert.ToSingle(genAttData.ExpMax);
    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        
    }
    #endregion
}
