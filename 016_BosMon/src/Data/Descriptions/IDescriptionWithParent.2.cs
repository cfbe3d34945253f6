namespace BosMon.Data.Descriptions
{
    public interface IDescriptionWithParent<T> : IDescription where T : IDescription
    {
        T Parent { get; set; }
    }
}
