// Stand-in for Unity's LayerMask: a 32-bit layer mask, with the project's layer names (its tag manager settings).
namespace UnityEngine
{
    public struct LayerMask
    {
        // Layer names as the project's settings hold them (Unity's built-in ones and the game's own).
        private static readonly string[] s_LayerNames = new string[32]
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "GUI", "Node", "Floor", "Unwalkable", "Wall", "Door", "Fire", "Ground",
            "Obstacle", "Road", "PlayerUnit", "ActiveTarget", "Vehicle", "ActionSelector", "DynamicObstacle", "TouchReceiver",
            "InvisibleObstacle", "Victim", "SupportVehicleSpawn", "", "", "", "", "Vectrosity"
        };

        private int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < s_LayerNames.Length; i++)
            {
                if (s_LayerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
