using BosMon.Collections;

namespace BosMon.UI
{
    /// <summary>
    /// The window's list of entries (groups and free panels): an observable list that reports each
    /// change as the item action its owner saves on (inserted, removed, replaced; a clear stays a
    /// clear).
    /// </summary>
    internal sealed class NotifyingList : ObservableList<VersionedSettings>
    {
        protected override void GenEvent(NotifyListChangedEventArgs<VersionedSettings> args)
        {
            switch (args.Action)
            {
                case NotifyListChangedAction.Add:
                case NotifyListChangedAction.AddRange:
                    base.GenEvent(new NotifyListChangedEventArgs<VersionedSettings>(NotifyListChangedAction.ItemInserted));
                    break;
                case NotifyListChangedAction.Remove:
                case NotifyListChangedAction.RemoveRange:
                    base.GenEvent(new NotifyListChangedEventArgs<VersionedSettings>(NotifyListChangedAction.ItemRemoved));
                    break;
                case NotifyListChangedAction.Replace:
                case NotifyListChangedAction.Set:
                    base.GenEvent(new NotifyListChangedEventArgs<VersionedSettings>(NotifyListChangedAction.ItemReplaced));
                    break;
                default:
                    base.GenEvent(args);
                    break;
            }
        }
    }
}
