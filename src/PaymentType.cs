/// <summary>
/// Payment channels of a shop order.
/// </summary>
public enum PaymentType {
	Gama
}
