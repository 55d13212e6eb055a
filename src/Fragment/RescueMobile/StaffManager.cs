/*
 * Keeps the list of units and answers two questions about firefighters: how many exist, alive or
 * as victims, and which one can take the selection when the current one is lost.
 */
using System.Collections.Generic;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment.RescueMobile
{
    /// <summary>
    /// Manages firefighter units
    /// </summary>
    public class StaffManager : MonoSingleton<StaffManager>
    {
		public List<Unit> allUnits = new List<Unit>();

		public StaffManager()
		{
		}

		protected override void Init()
		{
			base.Init();
			// Clears the DontDestroy flag after the base initialisation.
			DontDestroy = false;
		}
		
		public int AllFirefightersCount()
		{
			var count = 0;

			for(var i = 0; i < allUnits.Count; i++)
			{
				if (allUnits[i].RelatedObject != null &&
					allUnits[i].UnitType == Unit.Type.Firefighter &&
					allUnits[i].RelatedObject != null)
				{
					// A firefighter counts while it still has a StaffAI, and also once it is a
					// victim, after BecomeVictim has removed that component.
					if (allUnits[i].RelatedObject.GetComponent<StaffAI>() != null ||
						allUnits[i].isVictim)
					{
						count++;
					}
				}
			}

			return count;
		}

        /// <summary>
        /// Tries to switch HUD to display first available firefighter and select it
        /// </summary>
        /// <returns>False, if no one is available and selection was empty</returns>
        public bool SelectFirstAvailable()
        {
            for (int i = 0; i < allUnits.Count; i++)
            {
                Unit u = allUnits[i];

				// Skips units without a scene object, units that are not firefighters, and
				// victims. A candidate without a Selectable is passed over as well.
				if (u.RelatedObject == null || u.UnitType != Unit.Type.Firefighter || u.isVictim)
                    continue;

                else
                {
                    Selectable s = u.RelatedObject.GetComponent<Selectable>();
                    if (s != null)
                    {
                        SelectionController.ActiveInstance.CurrentSelection = s;
                        return true;
                    }
                }
            }

            return false;
        }

    }
}
