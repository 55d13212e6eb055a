using UnityEngine;

namespace Fragment.Utility
{
    /// <summary>
    /// Conversions between the Layer enum, Unity layer numbers and layer masks.
    /// </summary>
    public static class LayerTools
    {
        /// <summary>
        /// The layer number, as GameObject.layer holds it.
        /// </summary>
        public static int ToInt(this Layer layer)
        {
            return (int)layer;
        }

        public static int GetLayerNumber(Layer layer)
        {
            return (int)layer;
        }

        /// <summary>
        /// A mask with the bit of every given layer set.
        /// </summary>
        public static LayerMask CreateMask(params Layer[] layers)
        {
            int mask = 0;
            foreach (Layer layer in layers)
            {
                mask |= 1 << (int)layer;
            }
            return mask;
        }
    }
}
