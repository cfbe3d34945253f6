/*
 * Narrows Parent to type T, hiding the untyped Parent with new.
 */
namespace BosMon.Data.Descriptions
{
    public interface IDescriptionWithParent<T> : IDescriptionWithParent where T : IDescription
    {
        new T Parent { get; set; }
    }
}
