/*
 * Stretches the title and email labels to the grandparent panel's edges. On click, it passes the
 * email text to contactClicked with the [u] and [/u] underline tags removed.
 */
using UnityEngine;
using System;

public class ContactButton : MonoBehaviour {

    public Action<string> contactClicked;
    public UILabel contactTitle;
    public UILabel contactEmail;

    void Start()
    {
        this.contactTitle.leftAnchor = this.transform.parent.parent.GetComponent<UIPanel>().leftAnchor;
        this.contactEmail.rightAnchor = this.transform.parent.parent.GetComponent<UIPanel>().rightAnchor;
    }


    public void Clicked()
    {
        if (contactClicked != null)
        {
            string email = this.contactEmail.text.Replace("[u]", string.Empty);
            email = email.Replace("[/u]", string.Empty);
            contactClicked(email);
        }
    }

}
