// Stand-in for the Facebook SDK behind IFacebook: the social service is not available here, so there is never a session; it logs what it is asked to share.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fragment.RescueMobile.Social
{
    /// <summary>
    /// No session ever starts, because every login call only logs, and ShowDialog never invokes its
    /// completionHandler.
    /// </summary>
    public class UnavailableFacebook : IFacebook
    {
        public FBFeatures SupportedFeatures
        {
            get { return FBFeatures.None; }
        }

        public bool IsSessionValid
        {
            get { return false; }
        }

        public string AccessToken
        {
            get { return string.Empty; }
        }

        public string ApplicationId { get; set; }

        public void Init()
        {
            Debug.Log("Facebook: service not available");
        }

        public void Login()
        {
            Debug.Log("Facebook: login not available, no session");
        }

        public void Logout()
        {
        }

        public void LoginWithReadPermissions(string[] permissions)
        {
            Login();
        }

        public void ReauthorizeWithReadPermissions(string[] permissions)
        {
            Login();
        }

        public void ReauthorizeWithPublishPermissions(string[] permissions, PublishAudience audience)
        {
            Login();
        }

        public void ShowDialog(string dialogType, Dictionary<string, string> parameters, Action<string> completionHandler)
        {
            Debug.Log("Facebook: no session, dialog " + dialogType + " not shown");
        }

        public void ShowShareDialog(string link = null, string name = null, string caption = null, string description = null,
                                    string picture = null, object[] friends = null)
        {
            Debug.Log("Facebook: no session, share not posted: link=" + link + " name=" + name + " caption=" + caption
                      + " description=" + description + " picture=" + picture);
        }
    }
}
