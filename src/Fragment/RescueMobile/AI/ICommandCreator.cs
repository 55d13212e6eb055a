/*
 * Contract for building a unit command from Vector2 screen positions, with Finish producing the
 * resulting IUnitTask; the acting UnitAI is read and set through PerformingAI.
 */
using UnityEngine;


namespace Fragment.RescueMobile.AI
{
    public interface ICommandCreator
    {
        UnitAI PerformingAI { get; set; }

        string StatusMessage { get; }

        void Activate();

        void Deactivate();

        bool Start( Vector2 screenPosition );

        void Update( Vector2 screenPosition );

        void Cancel( Vector2 screenPosition );

        IUnitTask Finish( Vector2 screenPosition );
    }
}
