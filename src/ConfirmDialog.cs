/*
 * Runs the OK or cancel callback with the dialog itself, so handlers can still read dialogText,
 * then destroys the dialog object whether or not a handler is set.
 */
using UnityEngine;
using System;

public class ConfirmDialog : MonoBehaviour {

    public Action<ConfirmDialog> dialogOk;
    public Action<ConfirmDialog> dialogCancelled;
    public UILabel dialogText;

    public void OkClicked()
    {
        if (dialogOk != null)
        {
            dialogOk(this);
        }
        Destroy(this.gameObject);
    }

    public void CancelClicked()
    {
        if (dialogCancelled != null)
        {
            dialogCancelled(this);
        }

        Destroy(this.gameObject);
    }
}
