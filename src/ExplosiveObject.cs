using UnityEngine;

/// <summary>
/// An object which can be exploded.
/// </summary>
public class ExplosiveObject : MonoBehaviour
{
    public GameObject unexplodedState;
    public GameObject explodedState;

    /// <summary>
    /// Forces the intact look at load regardless of how the scene was saved; either state object
    /// may be absent.
    /// </summary>
    void Awake()
    {
        if(unexplodedState != null)
        {
            unexplodedState.SetActive(true);
        }
        if(explodedState != null)
        {
            explodedState.SetActive(false);
        }
    }

    /// <summary>
    /// Change the object to exploded state
    /// </summary>
    public void Explode()
    {
        if(unexplodedState != null)
        {
            unexplodedState.SetActive(false);
        }
        if(explodedState != null)
        {
            explodedState.SetActive(true);
        }
    }
}
