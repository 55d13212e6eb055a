/*
 * Only holds a layer mask of obstacle layers for other components.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class BlockedByObstacles : MonoBehaviour
    {
        public LayerMask obstacleLayers;
    }
}
