/*
 * A manager that a state object holder keeps and cleans up when its scene goes.
 */
public interface IManager
{
    void CleanUp();
}
