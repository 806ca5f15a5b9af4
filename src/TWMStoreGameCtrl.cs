/*
 * An empty component that the shop tab's auto-buy coroutine finds by type.
 */
using UnityEngine;
using SelveLix.Data;

public class TWMStoreGameCtrl : MonoBehaviour
{
}
