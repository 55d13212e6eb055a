/*
 * A button that shows purchase, select or selected visuals according to Mode, and is clickable
 * only when the current mode is allowed by the enabledModes flag mask. Setting Mode also tells the
 * menu rotator, when one exists, to highlight currency only in NotEnoughMoney mode.
 */
using System;
using UnityEngine;
using Fragment.Editor;
using Fragment.RescueMobile.GUI;

namespace Fragment.RescueMobile.GUI
{
	public class PurchaseButton : SimpleClick
	{
		/// <summary>
		/// Each value is a single bit, so enabledModes can hold any combination of them.
		/// </summary>
		[FlagsAttribute]
		public enum ButtonMode {
			Purchase = 1,
			NotEnoughMoney = 2,
			Select = 4,
			Selected = 8
		}

		public UILabel priceLabel;

		public GameObject purchaseModeParent;
		public GameObject selectModeParent;
		public GameObject selectedModeParent;

		[FlagField()]
		public ButtonMode enabledModes;

		private int _purchasePrice;
		public int PurchasePrice {
			get { return -9999999; }
			set
			{
				_purchasePrice = value;
				priceLabel.text = _purchasePrice.ToString();
			}
		}

		private ButtonMode _mode;
		public ButtonMode Mode {
			get { return _mode; }
			set
			{
				_mode = value;

				if (MenuRotator.instance != null)
				{
					if (value ==  ButtonMode.NotEnoughMoney)
					{
						MenuRotator.instance.SetCurrencyHighlight(true);
					}
					else
					{
						MenuRotator.instance.SetCurrencyHighlight(false);
					}
				}

				// Purchase and NotEnoughMoney share the purchase visuals. A combined flag value
				// matches none of these comparisons and hides all three parents.
				purchaseModeParent.SetActive(_mode == ButtonMode.Purchase || _mode == ButtonMode.NotEnoughMoney);
				selectModeParent.SetActive(_mode == ButtonMode.Select);
				selectedModeParent.SetActive(_mode == ButtonMode.Selected);
				// Clickable only when every bit of value is in enabledModes. Example: enabledModes
				// = Purchase|Select (5) and Mode = Select (4) gives 5 & 4 = 4, enabled; Mode =
				// NotEnoughMoney (2) gives 0, disabled.
				GetComponent<UIButton>().isEnabled = (((enabledModes & value) == value));
			}
		}
	}
}
