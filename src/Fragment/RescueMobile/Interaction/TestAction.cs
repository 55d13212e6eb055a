/*
 * An action that does nothing when performed. It targets only objects on the ActiveTarget layer
 * within 5 units and reuses the PickUpVictim button prefab.
 */
using System;
using Fragment.RescueMobile.AI;
using Fragment.Utility;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
    public class TestAction : PerformableAction
    {
        public TestAction(ActionPerformer performer) : base(performer) {}

        public override float PerformRadius
        {
            get { return 5f; }
        }

        public override void Perform()
        {
        }

        /// <summary>
        /// Replaces the type-name path the base class builds, which would end in TestAction.
        /// </summary>
        public override string ButtonPrefabPath
        {
            get {return "Prefabs/GUI/ActionButtons/PickUpVictim";}
        }

        public override string Description
        {
            get { return "Test Action"; }
        }

        public override bool IsPotentialTarget(GameObject target)
        {
            // Objects on any other layer are rejected, so only ActiveTarget objects ever enter the
            // target list.
            if(!base.IsPotentialTarget(target) || target.layer != LayerTools.ToInt(Layer.ActiveTarget))
            {
                return false;
            }

            return true;
        }
    }
}
