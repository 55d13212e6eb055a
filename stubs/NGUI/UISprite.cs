// Stand-in for NGUI's UISprite: a widget showing a named sprite of an atlas; nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
    public string spriteName;
    public UIAtlas atlas;

    /// <summary>
    /// The sprite's nine-slice borders (left, bottom, right, top). Atlases are blank placeholders,
    /// so no sprite has borders.
    /// </summary>
    public Vector4 border
    {
        get { return Vector4.zero; }
    }
}
