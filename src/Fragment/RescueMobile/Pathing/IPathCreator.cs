/*
 * Builds an IPath from Vector3 positions under a set of IPathRestrictor checks; Start and the
 * positional Finish return bool, and a parameterless Finish overload also exists.
 */
using UnityEngine;


namespace Fragment.RescueMobile.Pathing
{
    public interface IPathCreator
    {
        IPath Path { get; }


        void AddRestrictor(IPathRestrictor restrictor);

        void RemoveRestrictor(IPathRestrictor restrictor);



        bool Start(Vector3 position);

        void Update(Vector3 position);

        void ForceNode(Vector3 position);

        bool CanAddNode(Vector3 position);

        void Cancel();

        bool Finish(Vector3 position);

        void Finish();
    }
}
