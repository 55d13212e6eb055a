/*
 * Finds a target above this object. The collider search returns the first Victim-layer collider
 * within MaxRange that sits higher than this object, or null. The Transform overload returns the
 * given target only if it is higher.
 */
using UnityEngine;
using Fragment.Utility;

namespace Fragment.RescueMobile.AI
{
    public class SeekVictim : MonoBehaviour
    {
        public float MaxRange = 10.0f;
        public Collider CheckVictims()
        {
            // Results are taken in the array order OverlapSphere gives, not nearest first.
            Collider[] cols = Physics.OverlapSphere(this.transform.position, MaxRange);
            Collider t = null;
            if (cols != null)
            {
                
                for (int i = 0; i < cols.Length; ++i)
                {
					if(cols[i].gameObject.layer == LayerTools.ToInt(Layer.Victim))
                    {
                        if(this.transform.position.y < cols[i].transform.position.y)
                        {
                            t = cols[i];
                            break;
                        }
                    }
                }
            }
            return t;
        }

        internal Transform CheckVictims(Transform target)
        {
           // Unity's overloaded equality makes this false for a destroyed component.
           if(this != null && transform != null)
            {
                if (this.transform.position.y < target.position.y)
                {
                    return target;
                }
            }

            return null;
        }

        
    }
}
