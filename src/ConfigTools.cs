using System;
using Fragment.RescueMobile;

public static partial class Config
{
    /// <summary>
    /// The tank size of a tool type, from the player data's extinguisher settings.
    /// </summary>
    public static float GetExtinguishantAmount(ToolType tool)
    {
        return GetExtinguisherSettings(tool).extinguishantAmount;
    }

    public static float GetExtinguishingPower(ToolType tool)
    {
        return GetExtinguisherSettings(tool).power;
    }

    /// <summary>
    /// A tool type without an extinguisher class of its own gets the default settings.
    /// </summary>
    private static PlayerData.ExtinguisherSettingsEntry GetExtinguisherSettings(ToolType tool)
    {
        Type extinguisher = typeof(Extinguisher);

        if (tool == ToolType.PortableExtinguisher)
        {
            extinguisher = typeof(PortableExtinguisher);
        }
        else if (tool == ToolType.WaterPump)
        {
            extinguisher = typeof(Pump);
        }

        return PlayerData.Instance.ExtinguisherSettings.GetValue(extinguisher);
    }
}
