/*
 * Shows a fixed number of colored message lines under a GUI parent, placing new labels in
 * precomputed slots. When every slot is full, the oldest line scrolls off and the new label takes
 * the last slot. Update also scrolls one line away after scrollInterval seconds pass without a new
 * message. SetActionLog runs from Awake and must run before ShowAction, because it sizes the label
 * and position arrays.
 */
using UnityEngine;

public class ActionLog : MonoBehaviour
{
    public enum Direction
    {
        Up,
        Down
    }

    public enum Type
    {
        Error,
        Message,
        Default
    }

    public float lineHeight = 20;
    public Vector3 labelOffset = new Vector3(15, -10, 0);
    public int lines = 3;
    public Transform messageParent;
    public UILabel labelPrefab;
    public float scrollInterval = 5;
    public Direction LineAppearenceDirection;

    private int _lineCount;
    private UILabel[] _labels;
    private Vector3[] _positions;
    private float _timeSinceLastUpdate;
    /// <summary>
    /// Set to whichever ActionLog ran Awake last; null until then.
    /// </summary>
    private static ActionLog _instance;

    public static ActionLog Instance
    {
        get { return _instance; }
    }

    public void ShowAction(string message, Type type = Type.Default)
    {
        var ulabel = (UILabel)Instantiate(labelPrefab);
        ulabel.text = message;
        ulabel.transform.parent = messageParent;
        ulabel.transform.localScale = labelPrefab.transform.localScale;

        SetTextColor(ulabel, type);

        // Each new message restarts the scroll timer, so lines only age out after a quiet period.
        _timeSinceLastUpdate = 0;
        if (_lineCount < lines)
        {
            ulabel.transform.localPosition = _positions[_lineCount];
            _labels[_lineCount] = ulabel;
            _lineCount++;
        }
        else
        {
            MoveLabels(ulabel);
        }

        PlaySound(type);
    }

    private void SetTextColor(UILabel label, Type type)
    {
        switch (type)
        {
            case Type.Error:
                label.color = Color.red;
                break;
            case Type.Message:
            default:
                label.color = Color.white;
                break;
        }
    }

    void MoveLabels(UILabel label)
    {
        // A bit hacky way to handle the destroying of the NGUI labels.
        // Otherwise components are not updated automatically.
        if (_labels[0] == null) { return; }
        Destroy(_labels[0].gameObject);

        // Shifts each live label one slot toward index 0 and moves it to that slot's position; the
        // last slot still holds its old reference afterwards.
        for (int i = 1; i < _lineCount; i++)
        {
            _labels[i - 1] = _labels[i];
            if (_labels[i - 1] != null)
            {
                _labels[i - 1].transform.localPosition = _positions[i - 1];
            }
        }
        // With no label the count drops, so the stale last slot falls outside the live range and
        // the next ShowAction overwrites it.
        if (label == null)
        {
            // In this case a label is not given, we just want to move the labels.
            // One line less this way.
            _lineCount--;
        }
        else
        {
            // A label is given, we want to add it to the bottom.
            label.transform.localPosition = _positions[lines - 1];
            _labels[lines - 1] = label;
        }
    }

    void Awake()
    {
        SetActionLog();
    }

    void SetActionLog()
    {
        _instance = this;
        _labels = new UILabel[lines];
        _positions = new Vector3[lines];
        // Slots step away from labelOffset by lineHeight each: with the defaults (15,-10,0) and
        // 20, Down gives y of -10, -30, -50 and Up gives -10, 10, 30.
        for (int i = 0; i < lines; i++)
        {
            if (LineAppearenceDirection == Direction.Down)
            {
                _positions[i] = labelOffset - new Vector3(0f, i * lineHeight, 0f);
            }
            else
            {
                _positions[i] = labelOffset + new Vector3(0f, i * lineHeight, 0f);
            }
        }
    }

    void Update()
    {
        _timeSinceLastUpdate += Time.deltaTime;
        if (_timeSinceLastUpdate > scrollInterval)
        {
            MoveLabels(null);
            _timeSinceLastUpdate = 0f;
        }
    }

    void PlaySound(Type type)
    {
    }
}
