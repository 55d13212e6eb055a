/*
 * Marks a scene object as a one-time prerequisite. The first DependencyCleared call sets isSolved
 * and raises DependencySolved so listeners such as GuiHighlightableObject can drop it. It then
 * turns off the BoxCollider and, when the object has children, force-hides the highlight GUIs
 * found on it.
 */
using System;
using UnityEngine;

namespace Fragment.RescueMobile
{
	public class Dependency : MonoBehaviour
	{
		public bool isSolved = false;
		public string dependencyDescription = string.Empty;
		public Transform animationPoint;

		public event Action<Dependency> DependencySolved;

		public void DependencyCleared()
		{
			// Repeated calls do nothing, so the event fires at most once per object.
			if (isSolved == false)
			{
				isSolved = true;
				if (DependencySolved != null)
					DependencySolved(this);
				gameObject.GetComponent<BoxCollider>().enabled = false;
				if (transform.childCount > 0)
				{
					GuiHighlightableObject[] components = gameObject.GetComponentsInChildren<GuiHighlightableObject>();
					if (components != null)
					{
						for (int index = 0; index < components.Length; index++)
							components[index].DisableObject();
					}
					else if (gameObject.GetComponent<GuiHighlightableObject>() != null)
					{
						gameObject.GetComponent<GuiHighlightableObject>().DisableObject();
					}
				}
			}
		}
	}
}
