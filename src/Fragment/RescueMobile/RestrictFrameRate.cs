/*
 * Sets Application.targetFrameRate to frameRate, 30 by default, in Awake.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class RestrictFrameRate : MonoBehaviour
    {
        public int frameRate = 30;

        void Awake()
        {
            Application.targetFrameRate = frameRate;
        }
    }
}
