/*
 * Shows one stored resource as a labelled icon and a fill bar, filled from an event's attachment
 * and emptied again by ClearContent. The prototype field, set before LoadContent runs, picks both
 * the localized label and the icon texture.
 */
using UnityEngine;

public class StorageItemCompCtrl : MonoBehaviour {
    public SimpleSprite icon;
    public SpriteText iconText;
    public UIProgressBar possgressBar;
    public int prototype;
    private int currentNum;
    private int maxNum;

    public void LoadContent (System.Object sender, ChangeUIEventArgs args) {
        // Attachment must hold boxed ints under "curNum" and "maxNum", or these unboxing casts
        // throw.
        currentNum =(int) args.Attachment ["curNum"];
        maxNum = (int)args.Attachment ["maxNum"];
        // A prototype outside 2 to 6 leaves the label unchanged but still loads a texture.
        switch (prototype) {
        case 2:
            iconText.Text = I18NManager.Instance.GetProp ("lea.manage.storage.res.gold");
            break;
        case 3:
            iconText.Text = I18NManager.Instance.GetProp ("lea.manage.storage.res.food");
            break;
        case 6:
            iconText.Text = I18NManager.Instance.GetProp ("lea.manage.storage.res.wood");
            break;
        case 4:
            iconText.Text = I18NManager.Instance.GetProp ("lea.manage.storage.res.stone");
            break;
        case 5:
            iconText.Text = I18NManager.Instance.GetProp ("lea.manage.storage.res.iron");
            break;
        }
        icon.renderer.materials [0].mainTexture = GetResPic (prototype);
        icon.SetUVs (Rect.MinMaxRect (0, 0, 1, 1));

        possgressBar.Text = string.Format (I18NManager.Instance.GetProp ("lea.manage.storage.res.format"), currentNum, maxNum);
        // Float division: 30 of 120 gives 0.25.
        possgressBar.Value = (float)currentNum / (float)maxNum;
    }

    public void ClearContent ()
    {
        icon.renderer.materials[0].mainTexture = null;
        possgressBar.Text = string.Empty;
        possgressBar.Value = 0;
        iconText.Text = string.Empty;
    }
    private Texture2D GetResPic (int type)
    {
        // Prototype 4 loads "citycrop/4"; the as-cast gives null when no Texture2D is found.
        return Resources.Load ("citycrop/" + type) as Texture2D;
    }
}
