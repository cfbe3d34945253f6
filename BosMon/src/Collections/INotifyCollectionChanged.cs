/*
 * Declares a collection-changed event and its delegate, which receives the sender and the change
 * details.
 */
namespace BosMon.Collections
{
	public interface INotifyCollectionChanged
	{
		event NotifyCollectionChangedEventHandler CollectionChanged;
	}

	public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
