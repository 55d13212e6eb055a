/*
 * When a component applies its set-up: in Awake or in Start.
 */
public enum ApplyPeriod
{
    Awake,
    Start
}
