/*
 * Describes an object that moves along an IPath and reports a PathFollowerStatus; StatusChanged
 * passes the follower itself, so one handler can serve many followers.
 */
using System;
using Fragment.RescueMobile.Pathing;
using UnityEngine;


namespace Fragment.RescueMobile.AI
{
    public enum PathFollowerStatus
    {
        /// <summary>
        /// NoPath has value 0, so it is the value of any unassigned PathFollowerStatus.
        /// </summary>
        NoPath,
        Stopped,
        Moving,
        PathBlocked,
        PathCompleted,
    }


    public interface IPathFollower
    {
        event Action<IPathFollower> StatusChanged;

        PathFollowerStatus Status { get; }


        Vector3 Position { get; }

        IPath Path { get; set; }

        bool IsMoving { get; }

        bool CanMove { get; }


        void StartMoving();

        void PauseMoving();

        void StopMoving();
    }
}
