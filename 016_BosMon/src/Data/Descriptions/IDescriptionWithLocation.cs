namespace BosMon.Data.Descriptions
{
    public interface IDescriptionWithLocation : IDescription
    {

        string Location { get; set; }
    }
}
