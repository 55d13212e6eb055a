/// <summary>
/// This class represent a space for staff member
/// </summary>
public class StaffSlot : UnitSlot
{
    public StaffSlot()
    {
        SetUnit(null);
    }

    public StaffSlot(Staff staffMember)
    {
        SetUnit(staffMember);
    }

    /// <summary>
    /// Takes only a Staff, so the slot holds staff members or stays empty after null.
    /// </summary>
    public void SetUnit(Staff staffMember)
    {
        base.SetUnit(staffMember);
    }

    public Staff GetUnit()
    {
        // Null when the slot is empty or holds a unit that is not Staff.
        return base.GetUnit() as Staff;
    }
}
