/*
 * A click target that raises simpleClick when Clicked is called; subclasses may override Clicked
 * to change that.
 */
using System;
using UnityEngine;

public class SimpleClick : MonoBehaviour
{
	public event System.Action simpleClick;

	public virtual void Clicked()
	{
		if (simpleClick != null)
		{
			simpleClick();
		}
	}
}
