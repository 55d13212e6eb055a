/*
 * Per-scene registry of BreakableObject instances (DontDestroy is turned off) that reports how
 * many are broken and how many count as present. Objects enter and leave through AddObject and
 * RemoveObject, and both counts skip entries whose object has been destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fragment.RescueMobile
{
    public class ObstacleManager : MonoSingleton<ObstacleManager>
    {
        private readonly List<BreakableObject> _breakableObjects = new List<BreakableObject>();


        protected override void Init()
        {
            DontDestroy = false;
        }


        public int GetBrokenObstaclesCount()
        {
            int amount = 0;

            foreach(BreakableObject obj in _breakableObjects)
            {
                // The null check also filters out destroyed Unity objects still in the list,
                // because those compare equal to null.
                if(obj != null && obj.isBroken)
                {
                    ++amount;
                }
            }

            return amount;
        }


        public int GetAllObstaclesCount()
        {
            int amount = 0;

            foreach(BreakableObject obj in _breakableObjects)
            {
                // Counts objects that are active or already broken, so a broken object that has
                // been deactivated still counts toward the total.
                if(obj != null && (obj.gameObject.activeSelf || obj.isBroken))
                {
                    ++amount;
                }
            }

            return amount;
        }


        public void AddObject(BreakableObject obj)
        {
            // Duplicates are ignored, so each object is counted once.
            if(!_breakableObjects.Contains(obj))
            {
                _breakableObjects.Add(obj);
            }
        }

        public void RemoveObject(BreakableObject obj)
        {
            _breakableObjects.Remove(obj);
        }
    }
}
