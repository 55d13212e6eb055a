/*
 * The message bus of a state object holder, and the marker of the messages it carries.
 */
public interface IMessage
{
}

public interface IEventAggregator
{
}

public class EventAggregator : IEventAggregator
{
}
