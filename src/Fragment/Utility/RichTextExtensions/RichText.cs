namespace Fragment.Utility.RichTextExtensions
{
    /// <summary>
    /// Wraps text in rich-text tags, as the console and the labels read them.
    /// </summary>
    public static class RichText
    {
        public static string Color(string text, TextColor color)
        {
            return "<color=" + color.ToString().ToLowerInvariant() + ">" + text + "</color>";
        }

        public static string Bold(string text)
        {
            return "<b>" + text + "</b>";
        }
    }
}
