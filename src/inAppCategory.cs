/*
 * Drives a power-up category button. Setting Id picks the icon sprite, SetSelected swaps the
 * background between active and idle, and a click raises selected with this button's id.
 */
using System;
using static Fragment.RescueMobile.PowerUp;
using UnityEngine;

public class InAppCategory : MonoBehaviour
{
    public Action<PowerUps> selected;
    public UISprite icon;
    public UISprite background;
    
	private PowerUps _id;

    public PowerUps Id
    {
    	get
        {
        	return _id;
        }
        set
        {
        	_id = value;
            // Only three power-ups have icons; any other value keeps the current sprite.
            switch(_id)
            {
                case PowerUps.IncreaseExtinguisher:
                    icon.spriteName = "extinguisher";
                    break;
                case PowerUps.GiveHelicopter:
                    icon.spriteName = "powerup_helicopter";
                    break;
                case PowerUps.GiveTurret:
                    icon.spriteName = "powerup_watercannon";
                    break;
            }
        }
    }

    public void SetSelected (PowerUps selectedId)
    {
        // Every category gets the same selected id, so only the matching one shows as active.
        background.spriteName = selectedId == _id ? "upgrade_active" : "upgrade_idle";
    }

    public void Clicked ()
    {
        if(selected != null)
        {
            selected (_id);
        }
    }
}
