namespace BosMon.Collections
{
	/// <summary>
	/// An item that allows the programmer to subscribe to the "ObservableItemModifiedEvent" event
	/// to get notification when it is modified.
	/// </summary>
	public class ObservableItem : IObservableItem
	{
		public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;

		public ObservableItem()
		{
		}

		protected void RaiseEvent(ItemModifiedEventArgs<IObservableItem> args)
		{
			// The handler is copied to a local so that a handler removed after the null check
			// cannot lead to a null call.
			ItemModifiedEventHandler<IObservableItem> eventtemp = ObservableItemModifiedEvent;
			if (eventtemp != null)
			{
				eventtemp(this, args);
			}
		}
	}
}
