/*
 * A store item that passes its product id to buyClicked when clicked, and does nothing if no
 * handler is attached.
 */
using System;
using UnityEngine;

public class InAppItem : MonoBehaviour
{
    public Action<string> buyClicked;

    public string id;
    public UILabel priceLabel;
    public UILabel amountLabel;

    public GameObject topSellerObj;

    public void Clicked ()
    {
        if (buyClicked != null)
        {
            buyClicked (id);
        }
    }
}
