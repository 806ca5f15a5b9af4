/*
 * Builds a recruit-cost list item. It puts a localized title on the content component, then fills
 * one icon slot for gold and one for cash. Each slot shows its price in black when the player's
 * current amount covers it and in red when it does not, and is cleared when that price is zero or
 * less. Prices and balances come from args.Attachment.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeneralCostItemCtrl : AbstractCommonListItemCtrl {

    private const int INDEX_GOOD = 0;
    private const int INDEX_CASH = 1;

    public IconAndContentCompCtrl[] iconCompCtrl;
    public ContentPicCompCtrl contentCompCtrl;
    
    protected override void Init(object sender, ChangeUIEventArgs args) {
        //负责Icon的初始消耗类型和数量
        ChangeUIEventArgs contentArgs = new ChangeUIEventArgs();
        contentArgs.Name = I18NManager.Instance.GetProp("general.recruit.content.conpic.title");
        contentCompCtrl.FlushContent(sender, contentArgs);
        
        // Attachment must hold boxed ints under gold, cash, curGold and curCash. A missing key or
        // a different boxed type throws here.
        int recruitGold = (int)args.Attachment["gold"];
        int recruitCash = (int)args.Attachment["cash"];
        int playerGold = (int)args.Attachment["curGold"];
        int playerCash = (int)args.Attachment["curCash"];
        ChangeUIEventArgs cha = new ChangeUIEventArgs();
        // For example, a price of 500 with 300 gold on hand shows red. With exactly 500 on hand it
        // shows black, since equality counts as affordable.
        if (recruitGold > 0) {
            if (playerGold >= recruitGold) {
                cha.Name = "[#000000]" + recruitGold;
            } else {
                cha.Name = "[#d30000]" + recruitGold;
            }
        } else {
            cha.Name = null;
        }
        if (cha.Name == null) {
            iconCompCtrl[INDEX_GOOD].ClearContent();
        } else {
            cha.Attachment = new Dictionary<string, object>();
            cha.Attachment["wh"] = new Vector2(64, 64);
            cha.Attachment["pos"] = Util.GetUVByIndex(10);
            iconCompCtrl[INDEX_GOOD].FlushContent(sender, cha);
        }
        
        //cash
        if (recruitCash > 0) {
            if (playerCash >= recruitCash) {
                cha.Name = "[#000000]" + recruitCash;
            } else {
                cha.Name = "[#d30000]" + recruitCash;
            }
        } else {
            cha.Name = null;
        }
        if (cha.Name == null) {
            iconCompCtrl[INDEX_CASH].ClearContent();
        } else {
            // The same args object is reused for the cash slot, so a fresh Attachment replaces the
            // gold one before flushing.
            cha.Attachment = new Dictionary<string, object>();
            cha.Attachment["wh"] = new Vector2(64, 64);
            cha.Attachment["pos"] = Util.GetUVByIndex(12);
            iconCompCtrl[INDEX_CASH].FlushContent(sender, cha);
        }
    }

    protected override void UpdateItem(object sender, ChangeUIEventArgs args) {
        
    }

}
