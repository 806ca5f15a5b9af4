/*
 * Shows one skill row in the recruit detail list, handing its event straight to the skill
 * component and, when args.Boolean is true, hiding the separator line by scaling it to zero.
 */
using System;
using UnityEngine;

public class GeneralRaiseSkillItemCtrl : AbstractCommonListItemCtrl
{

	public GeneralSkillCompCtrl skillCompCtrl;
    public UIButton picLine;

    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        skillCompCtrl.LoadContent(sender, args);
        if (args.Boolean)
        {
            HidePicLine(true);
        }
    }


    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
    }

    private bool IsHidePicLine()
    {
        // The line counts as hidden when its scale is within 0.0001 of zero, which is what
        // HidePicLine sets.
        return Vector3.Distance(picLine.gameObject.transform.localScale, Vector3.zero) < 0.0001;
    }

    private void HidePicLine(bool hide)
    {
        picLine.gameObject.transform.localScale = hide ? Vector3.zero : Vector3.one;
    }
}
