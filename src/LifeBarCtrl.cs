/*
 * Sets up a unit's life bar: it picks the visible button variant by experience type, loads the
 * unit's icon, and shows the name only for some prototypes.
 */
using UnityEngine;
using System;

public class LifeBarCtrl : MonoBehaviour {
    public UIButton[] btns;
    public SimpleSprite icon;
    public SpriteText text;
    public SpriteText nameText;

    public void Init(string name, int prototypeId, int expType) {
        foreach (UIButton b in btns) {
            // Only buttons whose name ends in "_" plus expType render, so expType 2 shows one
            // named "bar_2".
            b.renderer.enabled = b.name.EndsWith("_" + expType);
        }

        icon.Setup(64, 64, Util.GetArmyIconByPrototype(prototypeId), new Vector2(64, 64));
        icon.InitUVs();
        icon.Unclip();

        // For other prototypes, nameText keeps whatever text it already had.
        if (prototypeId == 10 || prototypeId == 13 || 
            prototypeId == 14) {
            nameText.Text = name;
        }
    }

    public void SetHealth(int health) {
        text.Text = Convert.ToString(health);
    }
}
