/*
 * Shows mission narration in a bar that slides in with the newest line and the speaker's portrait.
 * It also keeps every line so far in a scrollable log. Lines are stored newest first. Opening the
 * log rebuilds its entries from that list and pauses the game by setting Time.timeScale to 0, and
 * HideLog sets it back to 1. In levels started as random, the log button is kept hidden
 * throughout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fragment.RescueMobile;
using Fragment.Utility.TransformExtensions;
using Holoville.HOTween;

/// <summary>
/// Handles the Mission narration backlog
/// </summary>
public class MissionBackLog : MonoBehaviour
{
    public UISprite currentLineCharacter;
    public UILabel currentLineText;
    public UIWidget currentLineBackground;
    public UIButton missionLogBtn;
    public GameObject missionLogParent;
    public GameObject missionLineParent;
    public Transform missionLineVisiblePosition;
    public Transform missionLineHiddenPosition;
    public UITable logTable;
    public UIScrollView scrollView;
    public GameObject logPrefab;

    /// <summary>
    /// Newest line first; AddLine skips lines already present.
    /// </summary>
    List<MissionObjective.MissionTextLine> lines = new List<MissionObjective.MissionTextLine>();
    UIRect.AnchorPoint originalAnchor;
    public bool logOpen;

    /// <summary>
    /// Sets the backlog bar hidden 
    /// </summary>
    void Awake()
    {
        // The hidden marker is anchored lower by the portrait's height plus its local y, e.g.
        // height 100 and y 20 give an offset of -120.
        missionLineHiddenPosition.GetComponent<UIWidget>().bottomAnchor.Set(0, -currentLineCharacter.height - currentLineCharacter.transform.localPosition.y);
        missionLineHiddenPosition.GetComponent<UIWidget>().topAnchor.Set(0, -currentLineCharacter.height - currentLineCharacter.transform.localPosition.y);
        missionLogParent.SetActive(false);
        if (LevelStartArguments.Instance.startLevelAsRandom)
            missionLogBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Show a new line in the log and in scroll down
    /// </summary>
    internal void AddLine(MissionObjective.MissionTextLine missionTextLine)
    {        
        // Empty or duplicate lines add nothing and slide the bar away instead.
        if (missionTextLine.line != string.Empty && !lines.Contains(missionTextLine))
        {
            lines.Insert(0, missionTextLine);
            // With the log open, the new line is shown by rebuilding the log; otherwise the bar
            // slides in.
            if (logOpen)
                LineClicked();
            else
                Show(true);
            currentLineText.text = missionTextLine.line;
            currentLineCharacter.spriteName = MissionObjective.GetCharacterPortrait(missionTextLine.character, MissionObjective.PortraitType.TroopCard);
        }
        else
        {
            Show(false);
        }
    }

    /// <summary>
    /// Shows the hidden narration bar
    /// </summary>
    internal void Show(bool p)
    {
        // Any tween still moving the bar is killed, so the new one does not fight it.
        HOTween.Kill(missionLineParent.transform);
        // The log button is shown only while the bar is hidden.
        missionLogBtn.gameObject.SetActive(!p);
        float time = 1f;
        if (p)
        {
            // The false argument makes the target an absolute position rather than an offset.
            HOTween.To(missionLineParent.transform, time, new TweenParms().Prop("position", missionLineVisiblePosition.position, false).Ease(EaseType.EaseOutBounce));
        }
        else
        {
            // Tutorials keep the last line's text when the bar hides, so HideLog can show it
            // again.
            if (LevelStartArguments.Instance.startMission != MissionObjective.Missions.Tutorial1 && LevelStartArguments.Instance.startMission != MissionObjective.Missions.Tutorial2)
            {
                currentLineText.text = string.Empty;
            }
            HOTween.To(missionLineParent.transform, time, new TweenParms().Prop("position", missionLineHiddenPosition.position, false).Ease(EaseType.EaseOutBounce));
        }        
        missionLogBtn.gameObject.SetActive(!p);
        if (LevelStartArguments.Instance.startLevelAsRandom)
            missionLogBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the log
    /// </summary>
    public void LineClicked()
    {
        logOpen = true;
        Show(false);
        missionLogBtn.gameObject.SetActive(false);
        missionLogParent.SetActive(true);        
        // Old entries are cleared first, so each call lists every stored line once, newest at the
        // top.
        logTable.transform.ClearAllChildren();

        for (int i = 0; i < lines.Count; i++)
        {
            GameObject aLogLine = NGUITools.AddChild(logTable.gameObject, logPrefab);
            MissionLogLine aLine = aLogLine.GetComponent<MissionLogLine>();
            
            aLine.charFace.spriteName = MissionObjective.GetCharacterPortrait(lines[i].character, MissionObjective.PortraitType.TroopCard);
            aLine.text.text = lines[i].line;
            // Anchors are copied from the bar so log entries line up with it.
            aLine.charFace.leftAnchor = currentLineCharacter.leftAnchor;
            aLine.background.rightAnchor = currentLineBackground.rightAnchor;
        }
        // UITable lays out the new children on its next update.
        logTable.repositionNow = true;
        // A time scale of 0 pauses scaled-time gameplay while the log is read.
        Time.timeScale = 0;
    }

    /// <summary>
    /// Hides the log
    /// </summary>
    public void HideLog()
    {
        logOpen = false;
        Time.timeScale = 1;
        missionLogParent.SetActive(false);
        missionLogBtn.gameObject.SetActive(true);

        // In tutorials the bar was only hidden, not cleared, when the log opened, so it comes back
        // with its text.
        if (LevelStartArguments.Instance.startMission == MissionObjective.Missions.Tutorial1 || LevelStartArguments.Instance.startMission == MissionObjective.Missions.Tutorial2)
            Show(true);
        if (LevelStartArguments.Instance.startLevelAsRandom)
            missionLogBtn.gameObject.SetActive(false);
    }

}
