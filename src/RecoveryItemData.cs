/*
 * A purchase record for recovery is read from a UJObject by LoadFromUJObject, and a
 * StoreKitServerPaymentData can be attached afterwards through HoldPaymentData. ToString prints
 * both for logging.
 */
using SelveLix.Data;

public class RecoveryItemData {
    private long prid;
    private long cid;
    private long gid;
    private string name;
    private long purtime;
    private int iapstate;
    private int serstate;
    private string productId;
    private float price;

    /// <summary>
    /// Never filled by LoadFromUJObject; it stays null until a caller sets HoldPaymentData.
    /// </summary>
    StoreKitServerPaymentData holdPaymentData;

    public RecoveryItemData() {
    }

    /// <summary>
    /// Copies nine keys into the fields, including "productId" with a capital I; the state values
    /// are kept as raw ints.
    /// </summary>
    public void LoadFromUJObject(UJObject param) {
        prid = param.GetLong("prid");
        cid = param.GetLong("cid");
        gid = param.GetLong("gid");
        name = param.GetUtfString("name");
        purtime = param.GetLong("purtime");
        iapstate = param.GetInt("iapstate");
        serstate = param.GetInt("serstate");
        // 补给站 价格
        price = param.GetFloat("price");
        productId = param.GetUtfString("productId");
    }

    public long Cid {
        get {
            return cid;
        }
    }

    public long Gid {
        get {
            return gid;
        }
    }

    public int Iapstate {
        get {
            return iapstate;
        }
    }

    public string Name {
        get {
            return name;
        }
    }

    public long Prid {
        get {
            return prid;
        }
    }

    public string ProductId {
        get {
            return productId;
        }
    }

    public long Purtime {
        get {
            return purtime;
        }
    }

    public int Serstate {
        get {
            return serstate;
        }
    }

    public float Price
    {
        get
        {
            return price;
        }
    }

    public StoreKitServerPaymentData HoldPaymentData
    {
        get
        {
            return holdPaymentData;
        }
        set
        {
            this.holdPaymentData = value;
        }
    }

    public override string ToString()
    {
        // string.Format calls ToString on HoldPaymentData, so its receipt text is included; a null
        // holder prints as an empty slot.
        return string.Format("[RecoveryItemData: Cid={0}, Gid={1}, Iapstate={2}, Name={3}, Prid={4}, ProductId={5}, Purtime={6}, Serstate={7}, Price={8}, HoldPaymentData={9}]", Cid, Gid, Iapstate, Name, Prid, ProductId, Purtime, Serstate, Price, HoldPaymentData);
    }

}
