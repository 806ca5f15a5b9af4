/*
 * Holds references to a card-payment panel's labels, inputs and buttons, and exposes the panel as
 * a scene singleton. The class itself only registers its instance.
 */
using System;
using UnityEngine;

public class CardPayPanel : MonoBehaviour
{
	private GameManager gameManager;

	public SpriteText title;

	public SpriteText cardNum;

	public UITextField cardNumInput;

	public SpriteText cardPsw;

	public UITextField cardPswInput;

	public SpriteText cardType;

	public UIButton pay;

	public SpriteText payText;

	public UIButton back;

	public SpriteText backText;

	private string payType;

	private string price;

	private string[] PAY_CARD_TYPE = new string[]
	{
		"0",
		"1",
		"2"
	};

	public PayCardTypeItem[] cardTypeItem = new PayCardTypeItem[3];

	private static CardPayPanel mInstance;

	public static CardPayPanel Instance
	{
		get
		{
			// When Awake has not yet stored an instance, this falls back to a scene search. Awake
			// overwrites the cache, so the last panel to wake is the one returned.
			if (CardPayPanel.mInstance == null)
			{
				CardPayPanel.mInstance = (UnityEngine.Object.FindObjectOfType(typeof(CardPayPanel)) as CardPayPanel);
			}
			return CardPayPanel.mInstance;
		}
	}

	private void Awake()
	{
		CardPayPanel.mInstance = this;
	}
}
