/*
 * Motors the controller steps each frame; implementations here return true while still moving and
 * false once they stop.
 */
using UnityEngine;

public abstract class LadderMotorBase : MonoBehaviour
{
    public abstract bool MoveForward(float delta, Transform target);
    public abstract bool MoveBackward(float delta, Transform target);
    public abstract bool MoveDownward(float delta, Transform target);
    public abstract bool MoveUpward(float delta, Transform target);
    public abstract void Reset();
}
