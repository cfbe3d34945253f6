/*
 * A Tetra source given by an integer id and a description.
 */
namespace BosMon.Data
{
    public interface ITetraSource
    {
        int Id { get; }
        string SourceDescription { get; }
    }
}
