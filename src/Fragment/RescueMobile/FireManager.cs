/*
 * Keeps the mission's burnable objects (each FlammableObject registers itself in Awake) and counts
 * how many of them burn and how many are out, for the mission's win check, HUD and score.
 */
using System.Collections.Generic;

namespace Fragment.RescueMobile
{
    public class FireManager : MonoSingleton<FireManager>
    {
        public List<FlammableObject> flammableObjects = new List<FlammableObject>();

        protected override void Init()
        {
            DontDestroy = false;
        }

        /// <summary>
        /// Every registered object that still burns, those left out of the score included; the
        /// mission is won only when this is zero.
        /// </summary>
        public int AllBurningObjectCount
        {
            get
            {
                int count = 0;
                foreach (FlammableObject obj in flammableObjects)
                {
                    if (obj != null && obj.IsBurning)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// The burning fires shown on the HUD: active ones that count in the score.
        /// </summary>
        public int BurningObjectCount
        {
            get
            {
                int count = 0;
                foreach (FlammableObject obj in flammableObjects)
                {
                    if (obj != null && obj.IsBurning && !obj.dontCountInScore && obj.gameObject.activeSelf)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public int ExtinguishedObjectCount
        {
            get
            {
                int count = 0;
                foreach (FlammableObject obj in flammableObjects)
                {
                    if (obj != null && !obj.IsBurning)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
    }
}
