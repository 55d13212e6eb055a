/*
 * Marks a GameObject as selectable. If flagged, it registers itself on Start as the selection
 * controller's default. It can also find another selectable within a fixed radius for cycling
 * selection.
 */
using UnityEngine;

namespace Fragment.RescueMobile.SelectionSystem
{
    public class Selectable : MonoBehaviour
    {
        public bool defaultSelection = false;


        public bool IsSelected { get; set; }

        private void Start()
        {
            // Setting the default also makes this object the current selection if nothing is
            // selected yet.
            if (defaultSelection)
                SelectionController.ActiveInstance.DefaultSelection = this;
        }

        public Selectable GetNearestNextSelectable()
        {
            Selectable result = null;

            // Only objects with colliders inside the sphere of radius
            // MattisStatics.SelectNextUnitDistance are found.
            var colliders = Physics.OverlapSphere(transform.position, MattisStatics.SelectNextUnitDistance);
            if (colliders != null)
            {
                // Takes the first other Selectable in the order the overlap returns, not the
                // closest one; null when no other selectable is in range.
                for (int i = 0; i < colliders.Length; i++)
                {
                    Selectable sel = colliders[i].gameObject.GetComponent<Selectable>();
                    if (sel != null && sel != this)
                    {
                        result = colliders[i].gameObject.GetComponent<Selectable>();
                        break;
                    }
                }
            }

            return result;
        }
    }
}
