// The game's own obstacle layers of a vehicle or a movement target: what they may not run into or overlap.
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class BlockedByObstacles : MonoBehaviour
    {
        public LayerMask obstacleLayers;
    }
}
