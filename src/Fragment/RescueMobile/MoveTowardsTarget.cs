/*
 * An empty MonoBehaviour: it declares no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
	public class MoveTowardsTarget : MonoBehaviour
	{

	}
}
