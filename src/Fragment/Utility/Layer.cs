/*
 * Maps layer names to fixed integer values in the range 0 to 31.
 */
using UnityEngine;


namespace Fragment.Utility
{
    public enum Layer
    {
        Default = 0,
        TransparentFX = 1,
        IgnoreRaycast = 2,
        Water = 4,
        UI = 5,
        GUI = 8,
        Node = 9,
        Floor = 10,
        Unwalkable = 11,
        Wall = 12,
        Door = 13,
        Fire = 14,
        Ground = 15,
        Obstacle = 16,
        Road = 17,
        PlayerUnit = 18,
        ActiveTarget = 19,
        Vehicle = 20,
        ActionSelector = 21,
        DynamicObstacle = 22,
        TouchReceiver = 23,
        InvisibleObstacle = 24,
        Victim = 25,

        Vectrosity = 31,
        /// <summary>
        /// Declared last but valued 26, below Vectrosity's 31; values 3, 6, 7 and 27 to 30 have no
        /// name.
        /// </summary>
        SupportVehicleSpawn = 26
    }
}
