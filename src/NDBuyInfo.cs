/// <summary>
/// Plain purchase record whose constructor fills in fixed sample values.
/// </summary>
public class NDBuyInfo
{
	public string orderId;

	public string productId;

	public string productName;

	public double price;

	public double oriPrice;

	public int productCount;

	public string payDesc;

	public NDBuyInfo()
	{
		this.orderId = "1";
		this.productId = "productId";
		this.productName = "productName";
		// This literal is exactly the single-precision value nearest 0.1, written as a double.
		this.price = 0.10000000149011612;
		this.oriPrice = 10.0;
		this.productCount = 1;
		this.payDesc = string.Empty;
	}
}
