/*
 * Holds a crop icon, an animated sprite and a billboard for a building's crop state. Parts are
 * hidden by scaling their transforms to zero, and a part counts as hidden when its scale is within
 * 0.0001 of zero. Init passes the position and offset on to the billboard.
 */
using UnityEngine;

public class CropStateCtrl : MonoBehaviour {

    public SimpleSprite cropIcon;

    public PackedSprite animationSp;

    public BillboardCtrl boardCtrl;

    public Transform pointAll;

    public void Init(Transform pos, Vector3 delta) {
        boardCtrl.Init(pos, delta);
    }

    public bool IsHideAll() {
        return Vector3.Distance(pointAll.localScale, Vector3.zero) < 0.0001;
    }

    public void HideAll(bool hide) {
        pointAll.localScale = hide ? Vector3.zero : Vector3.one;
    }

    private bool IsHideCropIcon() {
        return Vector3.Distance(cropIcon.transform.localScale, Vector3.zero) < 0.0001;
    }


    private void HideCropIcon(bool hide) {
        cropIcon.transform.localScale = hide ? Vector3.zero : Vector3.one;
    }

    private bool IsHideAnimationSp() {
        return Vector3.Distance(animationSp.transform.localScale, Vector3.zero) < 0.0001;
    }

    private void HideAnimationSp(bool hide) {
        animationSp.transform.localScale = hide ? Vector3.zero : Vector3.one;
    }
}
