/*
 * Shows or hides an attached GUI widget along with this component's own enable state, and tracks
 * the Dependency objects that must be solved first. Each listed Dependency's DependencySolved
 * event is subscribed, and a solved one unsubscribes and removes itself from the list. Once the
 * list is empty, DependenciesCleared returns true. Dependency.DependencyCleared calls
 * DisableObject on highlights under it, and the force flag then keeps the GUI hidden on re-enable
 * until EnableObject runs. ZoomToFirstDependency pans the main camera to the first pending
 * dependency and labels its highlight GUI with a localized description.
 */
using Fragment.Mobile.Input;
using Fragment.RescueMobile.Localization;
using System.Collections.Generic;
using UnityEngine;
namespace Fragment.RescueMobile
{
	public class GuiHighlightableObject : MonoBehaviour
	{
		GameObject _guiObject;

		public GameObject guiObject
		{
			get
			{
				return _guiObject;
			}
			set
			{
				_guiObject = value;
				// The value must be non-null, because the setter reads its UIProgressBar straight
				// away.
				_fireProgressSlider = _guiObject.GetComponent<UIProgressBar>();
			}
		}

		protected UIProgressBar _fireProgressSlider;
		bool wasForceDisabled = false;
		protected List<Dependency> dependencies;

		private void Start()
		{
			RegisterEventHandlers();
		}

		public void SetDependencies(List<Dependency> list)
		{
			// Handlers come off the previous list before the swap, so its Dependencies no longer
			// call back into this object.
			UnregisterEventHandlers();
			dependencies = list;
			RegisterEventHandlers();
		}

		void OnDestroy()
		{
			UnregisterEventHandlers();
		}

		private void RegisterEventHandlers()
		{
			if (dependencies != null)
			{
				// Removing before adding keeps a Dependency from being subscribed twice when both
				// Start and SetDependencies register the same list.
				UnregisterEventHandlers();
				foreach (Dependency item in dependencies)
				{
					item.DependencySolved += item_DependencySolved;
				}
			}
		}

		void item_DependencySolved(Dependency obj)
		{
			obj.DependencySolved -= item_DependencySolved;
			if (dependencies != null)
				dependencies.Remove(obj);
		}

		private void UnregisterEventHandlers()
		{
			if (dependencies != null)
			{
				foreach (Dependency item in dependencies)
				{
					item.DependencySolved -= item_DependencySolved;
				}
			}
		}

		void OnDisable()
		{
			if (guiObject != null)
				guiObject.SetActive(false);
		}

		void OnEnable()
		{
			if (guiObject != null && !wasForceDisabled)
				guiObject.SetActive(true);

			MissionController.MissionObjectiveAdded();
		}

		/// <summary>
		/// The force flag stays set until EnableObject is called, which shows the GUI object again.
		/// </summary>
		public void DisableObject()
		{
			wasForceDisabled = true;
			OnDisable();
		}

		public void EnableObject()
		{
			wasForceDisabled = false;
			OnEnable();
		}

		/// <summary>
		/// Checks whether all dependencies have been handled.
		/// </summary>
		/// <returns>True <b>IFF</b> all dependencies have been handled.</returns>
		public bool DependenciesCleared()
		{
			// A null or empty list counts as cleared, because solved entries are removed as their
			// events fire.
			if (dependencies == null || dependencies.Count == 0)
				return true;
			bool res = true;
			for (int i = 0; i < dependencies.Count; i++)
				if (!dependencies[i].isSolved)
				{
					res = false;
					break;
				}

			return res;
		}

		public void ZoomToFirstDependency()
		{
			if (dependencies != null && dependencies.Count > 0 && dependencies[0].gameObject.activeSelf)
			{
				CameraDragPan pan = Camera.main.GetComponent<CameraDragPan>();
				pan.LookTo(dependencies[0].gameObject.transform.position);

				if (dependencies[0].dependencyDescription != string.Empty && dependencies[0].transform.childCount > 0)
				{
					for (int i = 0; i < dependencies[0].transform.childCount; i++)
					{
						GuiHighlightableObject goFacade = dependencies[0].transform.GetChild(i).GetComponent<GuiHighlightableObject>();
						if (goFacade != null)
						{
							UILabel label = goFacade.guiObject.transform.GetChild(0).GetComponent<UILabel>();
							label.text = Language.Get(dependencies[0].dependencyDescription,
								LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));
						}
					}
				}
			}
		}
	}
}
