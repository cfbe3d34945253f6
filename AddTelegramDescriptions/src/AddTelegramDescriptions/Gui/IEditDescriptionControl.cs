namespace AddTelegramDescriptions.Gui {
  using BosMon.Data.Descriptions;
  /// <summary>
  /// Interface for controls that edit a description.
  /// </summary>
  /// <typeparam name="T">Type of the description</typeparam>
  public interface IEditDescriptionControl<T> where T : IDescription {
    /// <summary>
    /// Item has only a getter, so this interface offers no way to swap the edited description.
    /// </summary>
    T Item { get; }
    bool Modified { get; }
    void SaveIntoNewItem();
  }
 
}
