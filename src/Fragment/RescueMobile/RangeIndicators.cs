/*
 * Draws two range circles for the selected staff unit: how far it may move from its anchor and how
 * far its tool can reach from there. Start fetches the unit selection controller from the active
 * state holder and subscribes to selection and tool events. Update recomputes both circles every
 * frame, hiding them first so they stay hidden whenever a step returns early.
 */
using Fragment.RescueMobile.AI;
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class RangeIndicators : MonoBehaviour
    {
        public VectrosityRangeIndicator movementRangeIndicator;
        public VectrosityRangeIndicator toolRangeIndicator;

        private UnitSelectionController _selectionSystem;

        /// <summary>
        /// The component only logs when an indicator link is missing and keeps running.
        /// </summary>
        void Awake()
        {
            if (movementRangeIndicator == null ||
                toolRangeIndicator == null)
            {
                Debug.LogError("Missing range indicator links", this);
            }
        }

        void OnDestroy()
        {
            // Unsubscribes only if Start set the controller, and destroys the indicator objects so
            // they do not outlive this component.
            if (_selectionSystem != null)
                UnregisterEventHandlers();

            if (movementRangeIndicator != null)
                Destroy(movementRangeIndicator.gameObject);
            if (toolRangeIndicator != null)
                Destroy(toolRangeIndicator.gameObject);
        }

        void Start()
        {
            _selectionSystem =
                StateObjectHolder.GetActiveStateObjectHolder().GetManager<UnitSelectionController>();

            RegisterEventHandlers();
        }

        void RegisterEventHandlers()
        {
            // Unsubscribing first keeps a repeated call from adding the handlers twice.
            UnregisterEventHandlers();

            _selectionSystem.SelectionChanged += HandleSelectionChanged;
            Staff.ToolChanged += HandleToolChanged;
        }

        void UnregisterEventHandlers()
        {
            _selectionSystem.SelectionChanged -= HandleSelectionChanged;
            Staff.ToolChanged -= HandleToolChanged;
        }

        void HandleSelectionChanged()
        {
        }

        void HandleToolChanged(Staff staff, BaseTool tool)
        {
        }

        void Update()
        {
            movementRangeIndicator.IsVisible = false;
            toolRangeIndicator.IsVisible = false;

            // Don't do anything if nothing is selected
            var selectedUnit = _selectionSystem.CurrentSelection as Staff;
            if (selectedUnit == null)
                return;

            // Ensure our selected unit has an anchor
            UnitAI unitAI = selectedUnit.RelatedObject.AI;
            if (unitAI == null || !unitAI.IsAnchored)
                return;

            movementRangeIndicator.Position = unitAI.Anchor.position;
            movementRangeIndicator.Range = unitAI.Anchor.distance;
            movementRangeIndicator.IsVisible = true;

            // Don't show extinguishing distance if tool has no range
            if (selectedUnit.CurrentTool == null
                || !selectedUnit.CurrentTool.HasRange)
                return;

            // The tool circle adds the tool range to the anchor radius: anchor distance 10 and
            // tool range 5 give 15.
            toolRangeIndicator.Position = unitAI.Anchor.position;
            toolRangeIndicator.Range = unitAI.Anchor.distance + selectedUnit.CurrentTool.Range;
            toolRangeIndicator.IsVisible = true;
        }
    }
}
