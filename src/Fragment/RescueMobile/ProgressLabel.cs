/*
 * Reveals fullText one character at a time on a UILabel, starting again from empty after the whole
 * text has shown.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
    [RequireComponent(typeof(UILabel))]
    public class ProgressLabel : MonoBehaviour
    {

        UILabel _label;

        public string fullText = "...";
        
        public float revealDelay = 0.5f;

        int _currentRevealed;
        float _idleTime;
        
        // Use this for initialization
        void Start()
        {
            _label = GetComponent<UILabel>();
            _label.text = string.Empty;
        }

        // Update is called once per frame
        void Update()
        {
            _idleTime += Time.deltaTime;
            if(_idleTime < revealDelay) return;

            // Resetting to zero drops any leftover frame time, so each step waits at least
            // revealDelay.
            _idleTime = 0;
            // The modulus is the length plus one so the empty step is included: with "..." the
            // label shows ".", "..", "...", then "" in turn.
            _currentRevealed = (_currentRevealed + 1)%(fullText.Length + 1);
            _label.text = fullText.Substring(0, _currentRevealed);
        }
    }
}
