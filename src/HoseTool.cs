/*
 * Abstract hose tool base that adds nothing beyond BaseTool's defaults.
 */
using UnityEngine;

public abstract class HoseTool : BaseTool
{
    protected HoseTool()
    {
    }
}
