/*
 * Declares only two command codes, for a payment request and completion.
 */
using UnityEngine;

public class TWMStoreEventListener : MonoBehaviour
{
	public const int CMD_PAYMENT_REQUEST = 1014;
	public const int CMD_COMPLETE_PAYMENT = 1015;
}
