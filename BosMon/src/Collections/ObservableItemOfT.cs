namespace BosMon.Collections
{
	/// <summary>
	/// An item of type T that raises "ObservableItemModifiedEvent" with itself when it is modified.
	/// </summary>
	public class ObservableItem<T>
	{
		public event ItemModifiedEventHandler<T> ObservableItemModifiedEvent;

		protected void RaiseModifiedEvent(T item)
		{
			ObservableItemModifiedEvent?.Invoke(this, new ItemModifiedEventArgs<T>(item));
		}
	}
}
