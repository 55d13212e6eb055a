/*
 * Shows this object only while the active selection equals Target, so null matches null.
 * Subscribing in Awake and unsubscribing in OnDestroy keeps a hidden object listening, so it can
 * show itself again.
 */
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment 
{
    public class SelectionSpecificObject : MonoBehaviour 
    {
        [SerializeField]
        Selectable _target;

        public Selectable Target
        {
            get { return _target; }
            // Setting Target applies the current selection at once.
            set
            {
                _target = value;
                HandleSelectionChanged(SelectionController.ActiveInstance.CurrentSelection);
            }
        }

        void Awake()
        {
            SelectionController.ActiveInstance.SelectionChanged += HandleSelectionChanged;
        }

        void OnDestroy()
        {
            SelectionController.ActiveInstance.SelectionChanged -= HandleSelectionChanged;
        }

        void HandleSelectionChanged(Selectable selected)
        {
            gameObject.SetActive(selected == _target);
        }
    }
}
