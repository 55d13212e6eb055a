using System;

/// <summary>
/// An object that tells its observers when its status changed. It is global on purpose: it takes
/// precedence over System.IObservable in the files that import System.
/// </summary>
public interface IObservable<T>
{
    event Action<T> StatusChanged;
}
