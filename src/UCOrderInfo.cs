/// <summary>
/// Holds the details of one payment order: order id, amount, payment way and payment way name. The
/// constructor sets all four, and the read-only properties expose them. Nothing can change an order
/// after it is built.
/// </summary>
public class UCOrderInfo
{
	private string orderId;	//商品名称#现实格式的账号
	private double amount;	//支付金额。精确到6位小数
	private int payWay;		//（默认选项） 0.UC订单/1.运营商(仅对宏游开发者生效)/2.U点
	private string payWayName; //支付方式名称 ""
	public UCOrderInfo(string orderId, double amount, int payWay, string payWayName)
	{
		this.orderId = orderId;
		this.amount = amount;
		this.payWay = payWay;
		this.payWayName = payWayName;
	}
	public double Amount
	{
		get
		{
			return amount;
		}
	}
	public string OrderId
	{
		get
		{
			return orderId;
		}
	}
	public int PayWay
	{
		get
		{
			return payWay;
		}
	}
	public string PayWayName
	{
		get
		{
			return payWayName;
		}
	}
	/// <summary>
	/// The line prints the properties, which return the stored fields unchanged.
	/// </summary>
	public override string ToString()
	{
		return string.Format("[UCOrderInfo: Amount={0}, OrderId={1}, PayWay={2}, PayWayName={3}]", Amount, OrderId, PayWay, PayWayName);
	}
	
}
