using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
    /// <summary>
    /// Used in the start screen fire engine upgrade camera transition
    /// Sets which upgrade the engine is for
    /// </summary>
    public class FireEngineZoomPosition : MonoBehaviour
    {
        #region Public variables
        /// <summary>
        /// Set per zoom position; tells which fire truck upgrade this camera position shows.
        /// </summary>
        public UpgradeInfo.FireTruckUpgrades upgrade;
        #endregion
    }
}
