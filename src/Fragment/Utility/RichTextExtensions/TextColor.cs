/*
 * Lists rich-text color names with implicit values 0 to 21 in declaration order, Aqua being 0 and
 * Yellow 21; inserting a member shifts every later value, which matters wherever the numbers are
 * stored.
 */
using UnityEngine;


namespace Fragment.Utility.RichTextExtensions
{
    public enum TextColor
    {
        Aqua,
        Black,
        Blue,
        Brown,
        Cyan,
        DarkBlue,
        Fuchsia,
        Green,
        Grey,
        LightBlue,
        Lime,
        Magenta,
        Maroon,
        Navy,
        Olive,
        Orange,
        Purple,
        Red,
        Silver,
        Teal,
        White,
        Yellow
    }
}
