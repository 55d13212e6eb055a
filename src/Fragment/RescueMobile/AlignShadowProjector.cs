/*
 * Turns this object so its forward axis matches the forward direction of the light found by tag,
 * once at Start; later rotation of the light is not followed.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class AlignShadowProjector : MonoBehaviour
    {

        public string lightTag = "DirectionalLight";
        // Use this for initialization
        void Start()
        {
            var light = this.FindLight();

            // Without a tagged light the object keeps its own rotation.
            if (light == null)
                return;

            Vector3 direction = light.transform.forward;
            transform.forward = direction;

        }

        Light FindLight()
        {
            var tagged = GameObject.FindGameObjectWithTag(this.lightTag);

            var light = (tagged != null) ? tagged.GetComponent<Light>() : null;

            if (light != null)
                return light;

            Debug.LogWarning("Tagged light not found! Blob shadow angles will not work");

            return null;
        }
    }

}
