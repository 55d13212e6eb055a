// Stand-in for Unity's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if ((object)owner != null)
                {
                    UnityHost.Sync(owner);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledValue && (object)owner != null && owner.activeInHierarchy; }
        }
    }
}
