namespace Fragment.RescueMobile.Social
{
    /// <summary>
    /// The game's sharing entry point: hands each share on to the social service's IFacebook.
    /// Here that is UnavailableFacebook, which has no session and logs what it was asked to share.
    /// </summary>
    public static class FBWrapper
    {
        private static IFacebook facebook;

        private static IFacebook Facebook
        {
            get
            {
                if (facebook == null)
                {
                    facebook = new UnavailableFacebook();
                    facebook.Init();
                }
                return facebook;
            }
        }

        public static void ShowShareDialog(string link, string name, string caption, string description, string picture, object[] friends)
        {
            Facebook.ShowShareDialog(link, name, caption, description, picture, friends);
        }
    }
}
