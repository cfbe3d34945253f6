namespace AddTelegramDescriptions {
  /// <summary>
  /// Type of global states.
  /// </summary>
  public enum AddTelegramDescriptionsState {
    None,
    Running,
    Refreshing,
    Loading,
    Storing,
    Importing,
    EDITING
  }
}

namespace AddTelegramDescriptions.Prefs {
  using System;
  using System.Collections.Generic;
  /// <summary>
  /// Common interface for a set of description records that can be enumerated.
  /// </summary>
  /// <typeparam name="T">Type of the item</typeparam>
  public interface IDescriptionRecords<out T> : IEnumerable<T> where T : BosMon.Data.Descriptions.IDescription {
    /// <summary>
    /// T appears only as a return type, which the out modifier requires. A member taking T as a
    /// parameter would not compile.
    /// </summary>
    bool Modified { get; set; }
    int Count();
    uint GetKey(BosMon.Data.Descriptions.IDescription r);
    T Get(uint key);
    T[] ToArray();
    T[] ToArray(bool withEmpty);
    void Remove(uint key);
    void Remove(BosMon.Data.Descriptions.IDescription r);
    /// <summary>
    /// Replace and Add accept the base IDescription rather than T because a covariant T cannot be
    /// an input. They return the item as T.
    /// </summary>
    T Replace(BosMon.Data.Descriptions.IDescription r);
    void Clear();
    bool Exists(uint key);
    bool Exists(BosMon.Data.Descriptions.IDescription item);
    T Add(BosMon.Data.Descriptions.IDescription record);

  }
}
