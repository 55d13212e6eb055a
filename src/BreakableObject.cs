using UnityEngine;
using Fragment.RescueMobile;

/// <summary>
/// An object which can be broken.
/// </summary>
public class BreakableObject : GuiHighlightableObject
{
    public bool isBroken;
    public Transform animationPoint;

    void Start()
    {
        // Registered with the obstacle manager once, on start.
        MonoSingleton<ObstacleManager>.Instance.AddObject(this);
    }

    /// <summary>
    /// Change the model to it's broken state.
    /// </summary>
    public void Break()
    {
        // The broken state hides the object, its collider and its children; a BoxCollider is
        // required.
        gameObject.SetActive(false);
        isBroken = true;
        GetComponent<BoxCollider>().enabled = false;
        for(int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        // Reports every call, so calling Break twice counts the obstacle twice.
        MonoSingleton<MissionController>.Instance.ObstacleBroken();
        DisableObject();
    }
}
