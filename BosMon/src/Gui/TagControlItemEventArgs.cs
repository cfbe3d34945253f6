/*
 * Event data carrying the TagControlItem that an event concerns.
 */
using System;

namespace BosMon.Gui
{
	public class TagControlItemEventArgs : EventArgs
	{
		public TagControlItem Item { get; }

		public TagControlItemEventArgs(TagControlItem item)
		{
			this.Item = item;
		}
	}
}
