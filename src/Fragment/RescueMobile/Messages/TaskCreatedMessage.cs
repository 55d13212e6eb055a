/*
 * A bus message carrying a newly created AI task, plus an optional world Transform that is null
 * when omitted.
 */
using Fragment.RescueMobile.AI;
using UnityEngine;

namespace Fragment.RescueMobile.Messages
{
    public class TaskCreatedMessage : IMessage
    {
        public TaskCreatedMessage(AITask task, Transform target = null)
        {
            Task = task;
            WorldTarget = target;
        }

        public AITask Task { get; private set; }

        public Transform WorldTarget { get; private set; }
    }
}
