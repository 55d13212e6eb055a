/*
 * Scrolls the credits by driving a progress bar from 0 toward 1, starting 3 s after enable.
 */
using UnityEngine;

public class CreditsScroller : MonoBehaviour {

    public UIProgressBar scrollBar;
    private bool doScroll = false;

    void OnEnable()
    {
        // Only a finished scroll restarts from the top; otherwise it resumes where it stopped.
        if (scrollBar.value >= 1)
        {
            scrollBar.value = 0;
            
        }

        

        // do credits scrolling after a slight delay
        Invoke("StartScrolling", 3);
    }

    void OnDisable()
    {
        doScroll = false;
    }

    void StartScrolling()
    {
        doScroll = true;   
    }

    void Update()
    {    
   
       if (scrollBar.value < 1 && doScroll)
        {
            // Adds 0.05 per second, so a full scroll from 0 takes 20 s.
            scrollBar.value += Time.deltaTime*.05f;
            if (scrollBar.value >= 1)
            {
                doScroll = false;
            }
        }
       
    }

}
