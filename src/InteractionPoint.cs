/*
 * A scene marker whose position one unit can claim; it counts as free while no unit is set, and
 * `Occupy` overwrites any current unit without checking.
 */
using UnityEngine;

public class InteractionPoint : MonoBehaviour
{
    private Unit _unit;

    private void Awake()
    {
    }

    public Vector3 Position
    {
        get { return transform.position; }
    }

    public Unit CurrentUnit
    {
        get
        {
            return _unit;
        }
        set
        {
            _unit = value;
        }
    }

    public bool IsFree()
    {
        return (_unit == null);
    }

    public void Occupy(Unit unit)
    {
        CurrentUnit = unit;
    }
}
