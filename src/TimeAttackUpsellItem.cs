/*
 * Shows an upsell line with a localized buy button and exposes that button's click action.
 */
using System;
using UnityEngine;

public class TimeAttackUpsellItem : MonoBehaviour
{
	public TextMesh label;

	public Button buyButton;
	
	public void init(string text)
	{
		this.label.text = text;
		this.buyButton.setText(StringsStore.retrieve("buy"));
	}

	public Action onBuyButtonClick
	{
		get
		{
			return this.buyButton.click;
		}
		// Assigning replaces every handler already on the button rather than adding one.
		set
		{
			this.buyButton.click = value;
		}
	}
}
