using Fragment.RescueMobile.Interaction;
using UnityEngine;

namespace Fragment.RescueMobile
{
    /// <summary>
    /// Opens and closes the support ambulance. Once the deploy animation has played the
    /// ambulance's rescue area takes victims; undeploying closes the area at once.
    /// </summary>
    public class SupportAmbulanceDeployer : MonoBehaviour
    {
        public Animation targetAnimation;
        public AnimationClip deployAnimation;
        public AnimationClip undeployAnimation;
        /// <summary>
        /// The area this ambulance opens; when unset, the area in the same vehicle that names this
        /// deployer (or else the vehicle's only area) is used.
        /// </summary>
        public RescueArea rescueArea;

        public bool isDeployed;

        public void DoAnimation(bool deploy)
        {
            CancelInvoke("DeployFinished");

            if (deploy)
            {
                float length = Play(deployAnimation);
                Invoke("DeployFinished", length);
            }
            else
            {
                isDeployed = false;
                OverrideArea(false);
                Play(undeployAnimation);
            }
        }

        private void DeployFinished()
        {
            isDeployed = true;
            OverrideArea(true);
        }

        /// <summary>
        /// Returns the clip's length, 0 when there is nothing to play.
        /// </summary>
        private float Play(AnimationClip clip)
        {
            if (clip == null)
                return 0f;

            if (targetAnimation == null)
                targetAnimation = GetComponentInChildren<Animation>();
            if (targetAnimation == null)
                return 0f;

            if (targetAnimation[clip.name] == null)
                targetAnimation.AddClip(clip, clip.name);
            targetAnimation.Play(clip.name);
            return clip.length;
        }

        private void OverrideArea(bool deployed)
        {
            RescueArea area = FindArea();
            if (area != null)
                area.OverrideRescueArea(deployed);
        }

        private RescueArea FindArea()
        {
            if (rescueArea != null)
                return rescueArea;

            RescueArea[] areas = transform.root.GetComponentsInChildren<RescueArea>(true);
            foreach (RescueArea area in areas)
            {
                if (area.deployer == this)
                    rescueArea = area;
            }
            if (rescueArea == null && areas.Length == 1)
                rescueArea = areas[0];

            return rescueArea;
        }
    }
}
