/*
 * A model that owns one scene object.
 */
using UnityEngine;

public interface IHasGameObject
{
    GameObject GameObject { get; }
}
