/// <summary>
/// Button with a StationId field whose click keeps the base behaviour.
/// </summary>
public class ActivateMapStationViewButton : ActivateViewButton
{
    public int StationId;

    protected override void HandleOnClickEvent()
    {
        base.HandleOnClickEvent();
    }
}
