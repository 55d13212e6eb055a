/*
 * The kinds of tool a unit can carry or a vehicle can hold.
 */
public enum ToolType
{
    MainCoupler,
    WaterPump,
    Axe,
    Nozzle,
    PortableExtinguisher
}
