/*
 * Marks an obstacle that may be lifted away only once the fires tied to it are out.
 */
using Fragment.RescueMobile.FireSimulation;
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class RemovebleObstacleFireDependency : MonoBehaviour
    {
        public Fire[] relatedFires;

        public bool IsMovable
        {
            get
            {
                if (relatedFires == null)
                {
                    return true;
                }
                foreach (Fire fire in relatedFires)
                {
                    if (fire != null && fire.IsBurning)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
