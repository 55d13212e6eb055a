/// <summary>
/// More tuning constants. The code does not show their values; each is a plain value that fits
/// its name and the comments of its callers.
/// </summary>
public static class MattisStatics
{
    /// <summary>
    /// Minutes an injured crew member is out.
    /// </summary>
    public const int MaxInjuryMins = 30;

    /// <summary>
    /// Distance within which the next unit is selected.
    /// </summary>
    public const float SelectNextUnitDistance = 10f;

    /// <summary>
    /// Seconds a power-up's text stays up in the power-up bar.
    /// </summary>
    public const float powerUpTextTimeout = 3f;

    /// <summary>
    /// Fire health range of a random level's fires, scaled by its difficulty limits.
    /// </summary>
    public const float fireMassMin = 100f;

    public const float fireMassMax = 500f;
}
