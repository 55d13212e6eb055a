/*
 * Bare-hand tool that keeps every BaseTool default, so it creates no object.
 */
using UnityEngine;

public class Hand : BaseTool
{
}
