/// <summary>
/// Holds at most one Unit; the slot counts as free while it holds null, and subclasses decide which
/// unit is set.
/// </summary>
public abstract class UnitSlot {
    private Unit _unit;

    protected UnitSlot() {
    }

    public bool IsFree() {
        return _unit == null;
    }

    public void SetFree() {
        _unit = null;
    }

    protected void SetUnit( Unit unit ) {
        _unit = unit;
    }

    protected Unit GetUnit() {
        return _unit;
    }
}
