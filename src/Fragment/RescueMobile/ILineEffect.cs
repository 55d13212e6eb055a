/*
 * Extends IEffect with start and end positions, settable singly or together through SetPosition.
 */
using UnityEngine;


namespace Fragment.RescueMobile
{
    public interface ILineEffect : IEffect
    {
        Vector3 StartPosition { get; set; }

        Vector3 EndPosition { get; set; }

        void SetPosition( Vector3 start, Vector3 end );
    }
}
