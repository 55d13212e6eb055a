// Stand-in for NGUI's UIButton: on the OnClick message it runs its onClick delegates; it shows its state by sprite and color.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    enum State
    {
        Normal,
        Disabled,
    }

    /// <summary>
    /// The button whose onClick delegates are running.
    /// </summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;

    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    string mNormalSprite;
    Color mDefaultColor;
    bool mInitDone;
    State mState = State.Normal;
    UIWidget mWidget;

    public Color defaultColor
    {
        get
        {
            Init();
            return mDefaultColor;
        }
        set
        {
            Init();
            mDefaultColor = value;
            ApplyState();
        }
    }

    public string normalSprite
    {
        get
        {
            Init();
            return mNormalSprite;
        }
        set
        {
            Init();
            mNormalSprite = value;
            ApplyState();
        }
    }

    /// <summary>
    /// A button is enabled when the component is and its collider (if any) is. Disabling turns the
    /// collider off, so taps no longer reach it, and shows the disabled state.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled)
            {
                return false;
            }
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled != value)
            {
                Collider col = GetComponent<Collider>();
                if (col != null)
                {
                    col.enabled = value;
                }
                else
                {
                    enabled = value;
                }
            }
            State state = value ? State.Normal : State.Disabled;
            if (state != mState)
            {
                mState = state;
                ApplyState();
            }
        }
    }

    /// <summary>
    /// Takes the default color and sprite from the widget on this object the first time they are needed.
    /// </summary>
    void Init()
    {
        if (mInitDone)
        {
            return;
        }
        mInitDone = true;
        mWidget = GetComponent<UIWidget>();
        mDefaultColor = mWidget != null ? mWidget.color : Color.white;
        UISprite sprite = mWidget as UISprite;
        if (sprite != null && string.IsNullOrEmpty(mNormalSprite))
        {
            mNormalSprite = sprite.spriteName;
        }
    }

    void ApplyState()
    {
        Init();
        if (mWidget == null)
        {
            return;
        }
        mWidget.color = mState == State.Disabled ? disabledColor : mDefaultColor;
        UISprite sprite = mWidget as UISprite;
        if (sprite != null)
        {
            string name = mState == State.Disabled && !string.IsNullOrEmpty(disabledSprite) ? disabledSprite : mNormalSprite;
            if (!string.IsNullOrEmpty(name))
            {
                sprite.spriteName = name;
            }
        }
    }

    void Start()
    {
        Init();
    }

    void OnEnable()
    {
        if (mInitDone)
        {
            mState = isEnabled ? State.Normal : State.Disabled;
            ApplyState();
        }
    }

    /// <summary>
    /// The tap, as UICamera sends it: runs the onClick delegates while the button is enabled.
    /// </summary>
    void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onClick);
            }
            finally
            {
                current = null;
            }
        }
    }
}
