/*
 * Only stores an inspector value frameRate, -1 by default.
 */
using UnityEngine;

public class SetIOSFramerate : MonoBehaviour
{
	public int	frameRate	= -1;
}
