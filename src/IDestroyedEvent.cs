using System;

/// <summary>
/// An object that raises Destroyed when it goes away, so that whoever is bound to it can let go.
/// </summary>
public interface IDestroyedEvent
{
    event Action Destroyed;
}
