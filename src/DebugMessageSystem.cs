/*
 * Shows queued debug strings on screen one at a time. ShowMessage adds to the queue, a
 * once-per-second repeating ChangeMessage takes the next string every two ticks, and OnGUI draws
 * the current string while the show flag is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugMessageSystem : MonoSingleton<DebugMessageSystem>
{
    private const int _showMessageTime = 2;

    private bool          _showMessage = false;
    private int           _timeShown = 0;
    private string        _message = string.Empty;
    private Queue<string> _messageQueue = new Queue<string>();

    public void ShowMessage(string message)
    {
        _messageQueue.Enqueue(message);
        _showMessage = true;
    }

    protected override void Start()
    {
        base.Start();
        InvokeRepeating("ChangeMessage", 0f, 1f);
    }

    protected override void Init()
    {
        //nothing special here
    }

    private void ChangeMessage()
    {
        ++_timeShown;
        // With the one-second repeat, each message stays about two seconds; once the queue is
        // empty, the label hides at the next swap.
        if (_timeShown >= _showMessageTime)
        {
            _timeShown = 0;
            if (_messageQueue.Count > 0)
            {
                _message = _messageQueue.Dequeue();
                _showMessage = true;
            }
            else
            {
                _showMessage = false;
            }
        }
    }

    void OnGUI()
    {
        if (_showMessage)
        {
            GUILayout.Label(_message);
        }
    }
}
