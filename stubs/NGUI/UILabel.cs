// Stand-in for NGUI's UILabel: a text widget holding its text and style; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
    }

    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    // No font is loaded, so the printed size is measured plainly: every character is half a line
    // height wide.
    const int LineHeight = 20;
    const int CharWidth = LineHeight / 2;

    public Effect effectStyle = Effect.None;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    string mText = "";
    int mMaxLineCount = 0;
    Overflow mOverflow = Overflow.ShrinkContent;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            ProcessText();
        }
    }

    /// <summary>
    /// The most lines the label may print; 0 means no limit.
    /// </summary>
    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set
        {
            mMaxLineCount = Mathf.Max(value, 0);
            ProcessText();
        }
    }

    public bool multiLine
    {
        get { return mMaxLineCount != 1; }
        set
        {
            if ((mMaxLineCount != 1) != value)
            {
                mMaxLineCount = value ? 0 : 1;
                ProcessText();
            }
        }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set
        {
            mOverflow = value;
            ProcessText();
        }
    }

    /// <summary>
    /// Labels that resize to their text take their printed size.
    /// </summary>
    void ProcessText()
    {
        if (mOverflow == Overflow.ResizeFreely)
        {
            int longest = 0;
            string[] lines = mText.Split('\n');
            int count = mMaxLineCount > 0 ? Mathf.Min(lines.Length, mMaxLineCount) : lines.Length;
            for (int i = 0; i < count; ++i)
            {
                longest = Mathf.Max(longest, lines[i].Length);
            }
            SetDimensions(longest * CharWidth, count * LineHeight);
        }
        else if (mOverflow == Overflow.ResizeHeight)
        {
            SetDimensions(mWidth, CountLines(mWidth) * LineHeight);
        }
    }

    /// <summary>
    /// The number of lines the text takes when wrapped at the given width.
    /// </summary>
    int CountLines(int lineWidth)
    {
        int perLine = Mathf.Max(1, lineWidth / CharWidth);
        int count = 0;
        string[] lines = mText.Split('\n');
        for (int i = 0; i < lines.Length; ++i)
        {
            count += mMaxLineCount == 1 ? 1 : Mathf.Max(1, (lines[i].Length + perLine - 1) / perLine);
        }
        if (mMaxLineCount > 0)
        {
            count = Mathf.Min(count, mMaxLineCount);
        }
        return count;
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        ProcessText();
    }
}
