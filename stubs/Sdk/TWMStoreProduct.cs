// Stand-in for the channel billing SDK's product type (TWM store); no store can be reached here.
public class TWMStoreProduct {
}
