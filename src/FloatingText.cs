/*
 * Keeps a GUI label, with an optional background sprite, over a world-space target. Each
 * LateUpdate while active, it maps the target's position through the target camera's viewport into
 * the GUI camera's world space, then adds Offset and Z in local space. The background is resized
 * to fit the label whenever text, margin, width or activation change. A shared FloatingTexts
 * parent under the UI root is created on first request, and each instance destroys itself once its
 * target is gone.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance; created lazily by GetFloatingTextsParent.
    /// </summary>
    static private Transform _floatingTextsParent = null;
    static private Vector2 _tooltipMinSize = new Vector2(30, 30);

    private UILabel _label;
    private Camera _worldCamera;
    private Camera _GUICamera;
    private bool _active = false;
    private UISprite _background;
    private float _z;
    private Vector3 _backgroundSize;
    private Vector2 _extraMargin = Vector2.zero;
    private GameObject _target;
    private Vector2 _offset = Vector3.zero;

    public static Transform GetFloatingTextsParent()
    {
        // If no UIRoot is found, an error is logged, null is returned, and the next call tries
        // again.
        if (_floatingTextsParent == null)
        {
            UIRoot uiRoot = GUIHelper.GetUIRoot();

            if (uiRoot != null)
            {
                var floatingTexts = new GameObject("FloatingTexts");
                _floatingTextsParent = floatingTexts.transform;
                _floatingTextsParent.parent = uiRoot.transform;
                _floatingTextsParent.localPosition = Vector3.zero;
                _floatingTextsParent.localScale = Vector3.one;

                GUIHelper.SetObjectToGUILayer(_floatingTextsParent.gameObject, true);
            }
            else
            {
                Debug.LogError("Could not find an UIRoot for layer GUI!");
            }
        }
        return _floatingTextsParent;
    }

    public Vector3 BackgroundSize
    {
        get { return _backgroundSize; }
    }

    public UILabel.Effect Effect
    {
        get { return _label.effectStyle; }
        set { _label.effectStyle = value; }
    }

    /// <summary>
    /// Optional
    /// </summary>
    public UISprite Background
    {
        get { return _background; }
    }

    public Color TextColor{
        get { return _label.color; }
        set { _label.color = value; }
    }

    public float Z
    {
        set { _z = value; }
    }

    public string Text
    {
        get
        {
            return _label.text;
        }
        set
        {
            _label.text = value;
            SetBackgroundSize();
        }
    }

    public Vector2 ExtraMargin
    {
        set
        {
            _extraMargin = value;
            SetBackgroundSize();
        }
    }

    public Vector2 Offset
    {
        set { _offset = value; }
    }

    public int MaxWidth
    {
        get { return _label.width; }
        set { _label.width = value; }
    }

    public int MaxLines
    {
        get { return _label.maxLineCount; }
        set
        {
            // Wrapping is only allowed when more than one line is requested.
            _label.multiLine = (value > 1);
            _label.maxLineCount = value;
        }
    }

    public bool Active
    {
        get { return _active; }
        set
        {
            _active = value;

            if (_label != null)
            {
                _label.enabled = value;
            }

            if (_background != null)
            {
                _background.enabled = value;

                if (value)
                {
                    SetBackgroundSize();
                }
            }
        }
    }

    public void SetLabelMaxWidth(int maxWidth)
    {
        if (_label != null)
        {
            _label.width = maxWidth;
        }
        SetBackgroundSize();
    }

    protected void SetBackgroundSize()
    {
        if (_background != null)
        {
            Vector2 labelBounds = new Vector2(_label.width, _label.height);
            Vector4 borderWidth = _background.border;

            // Width is the scaled label width plus the border's x and z, and height the scaled
            // label height plus y and w. Twice the label's local position and the extra margin are
            // then added. For example, a 100 by 20 label at scale 1 and local position (2, 3),
            // with 5-pixel borders and no margin, gives 114 by 36.
            Vector3 bounds = new Vector3(
                                        labelBounds.x * _label.transform.localScale.x + borderWidth.x + borderWidth.z,
                                        labelBounds.y * _label.transform.localScale.y + borderWidth.y + borderWidth.w,
                                        1);
            bounds.x += _label.transform.localPosition.x * 2 + _extraMargin.x;
            bounds.y += _label.transform.localPosition.y * 2 + _extraMargin.y;

            // Each side is raised to at least 30, then truncated to whole pixels.
            bounds.x = bounds.x < _tooltipMinSize.x ? _tooltipMinSize.x : bounds.x;
            bounds.y = bounds.y < _tooltipMinSize.y ? _tooltipMinSize.y : bounds.y;

            _background.width = (int)bounds.x;
            _background.height = (int)bounds.y;

            _backgroundSize = bounds;
        }
    }

    void Awake()
    {
        _label = GetComponentInChildren<UILabel>();
        _background = GetComponentInChildren<UISprite>();

        if (_label == null)
        {
            Debug.LogError("There is now UILabel attached to FloatingText component!");
        }

        if (_background != null)
        {
            // Keeps the label drawn above its background.
            _label.depth = _background.depth + 1;
        }
    }

    void Start()
    {
        _GUICamera = NGUITools.FindCameraForLayer(gameObject.layer);

        if (_GUICamera == null)
        {
            Debug.LogWarning("GUICamera is null! Trying to locate GUICamera.");
            _GUICamera = UICamera.currentCamera;
        }

        // Reapplies the stored flag so the label and background enabled state and size match it.
        Active = Active;
    }


    public GameObject Target
    {
        get { return _target; }
        set
        {
            _target = value;
            // The world camera is chosen by the target's layer, so Target must be set before the
            // text is active.
            _worldCamera = NGUITools.FindCameraForLayer(_target.layer);
        }
    }

    public void SetDepth(int depth)
    {
        _label.depth = depth;
        if (_background != null)
        {
            // The background stays one depth below the label.
            _background.depth = depth - 1;
        }
    }

    protected virtual void LateUpdate()
    {
        if (!_active) return;
        if (_target == null)
        {
            // Once the target is destroyed, the floating text removes itself.
            Destroy(gameObject);
            return;
        }
        AdjustPosition();
    }

    protected virtual void AdjustPosition()
    {
        Vector3 pos = _worldCamera.WorldToViewportPoint(_target.transform.position);
        pos = _GUICamera.ViewportToWorldPoint(pos);

        // Depth is zeroed before placement; Z and Offset are added afterwards in the parent's
        // local space.
        pos.z = 0;
        transform.position = pos;
        pos = transform.localPosition;
        pos.x += _offset.x;
        pos.y += _offset.y;
        pos.z += _z;
        transform.localPosition = pos;

        _label.MakePixelPerfect();
        if (_background != null)
        {
            SetBackgroundSize();
            _background.MakePixelPerfect();
        }
    }
}
