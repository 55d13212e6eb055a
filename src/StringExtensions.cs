/*
 * Adds a string extension that turns the five predefined XML entities back into their characters.
 */
using System;

public static class StringExtensions
{
    /// <summary>
    /// Returns string with xml special characters unescapted
    /// System.Security.SecurityElement.Escape does the opposite
    /// </summary>
    /// <param name="s">String that needs to have character unescaped</param>
    /// <returns></returns>
    public static string UnescapeXML(this string s)
    {
        if (String.IsNullOrEmpty(s))
            return s;
        string returnString = s;
        returnString = returnString.Replace("&apos;", "'");
        returnString = returnString.Replace("&quot;", "\"");

        returnString = returnString.Replace("&gt;", ">");
        returnString = returnString.Replace("&lt;", "<");
        // &amp; is replaced last, so text such as &amp;lt; becomes the literal &lt; and not <.
        returnString = returnString.Replace("&amp;", "&");
        return returnString;
    }
}
