/*
 * The message bus of a state object holder, and the marker of the messages it carries.
 */
using System;
using System.Collections.Generic;

public interface IMessage
{
}

public interface IEventAggregator
{
    void Publish<T>(T message) where T : IMessage;

    void Subscribe<T>(Action<T> handler) where T : IMessage;

    void Unsubscribe<T>(Action<T> handler) where T : IMessage;
}

/// <summary>
/// Hands each published message to the handlers subscribed to its type, in subscription order.
/// </summary>
public class EventAggregator : IEventAggregator
{
    private readonly Dictionary<Type, Delegate> _handlers = new Dictionary<Type, Delegate>();

    public void Publish<T>(T message) where T : IMessage
    {
        Delegate handlers;
        if (_handlers.TryGetValue(typeof(T), out handlers))
        {
            ((Action<T>)handlers)(message);
        }
    }

    public void Subscribe<T>(Action<T> handler) where T : IMessage
    {
        Delegate handlers;
        _handlers.TryGetValue(typeof(T), out handlers);
        _handlers[typeof(T)] = Delegate.Combine(handlers, handler);
    }

    public void Unsubscribe<T>(Action<T> handler) where T : IMessage
    {
        Delegate handlers;
        if (!_handlers.TryGetValue(typeof(T), out handlers))
        {
            return;
        }
        handlers = Delegate.Remove(handlers, handler);
        if (handlers == null)
        {
            _handlers.Remove(typeof(T));
        }
        else
        {
            _handlers[typeof(T)] = handlers;
        }
    }
}
