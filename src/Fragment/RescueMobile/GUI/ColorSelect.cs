/*
 * One colour swatch: a click reports its colorId through colorSelected, and the owner marks the
 * chosen swatch with IsSelected.
 */
using System;
using UnityEngine;
using Fragment.RescueMobile.Localization;

namespace Fragment.RescueMobile.GUI
{
    public class ColorSelect : MonoBehaviour
    {
        public Action<int> colorSelected;

        public UISprite selectedSprite;
        public UISprite colorSprite;
        public int colorId;
        public UILabel label;
        public UISprite frame;
        public GameObject selectedIndicator;

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            // Setting the value also shows or hides selectedIndicator; the indicator is optional,
            // and the flag is stored even without it.
            set { 
                _isSelected = value;
                if (selectedIndicator != null)
                {
                    selectedIndicator.SetActive(value);
                }
            }
        }

        public void Clicked()
        {
            if (colorSelected != null)
            {
                colorSelected(this.colorId);
            }
        }

    }
}
