namespace BosMon.Data.Descriptions
{
    /// <summary>
    /// Marks a description that shows only its parent's texts, never its own.
    /// </summary>
    public interface IDescriptionProxy
    {
    }
}
