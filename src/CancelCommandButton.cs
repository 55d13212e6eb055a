/*
 * Declares an empty virtual OnClick that subclasses can override.
 */
using UnityEngine;

public class CancelCommandButton : MonoBehaviour
{
	protected virtual void OnClick()
	{
	}
}
