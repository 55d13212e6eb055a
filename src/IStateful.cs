/*
 * Something that switches between states of type T.
 */
public interface IStateful<T>
{
    T[] GetStates();

    T CurrentState { get; }
}
