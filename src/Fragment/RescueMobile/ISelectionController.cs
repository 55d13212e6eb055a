/*
 * Holds a readable and settable selection of any type T, reference or value.
 */
namespace Fragment.RescueMobile
{
    public interface ISelectionController<T>
    {
        T CurrentSelection { get; set; }
    }
}
