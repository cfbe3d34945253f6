using System;

namespace BosMon.Gui
{
	public class TagsControlEventArgs<T> : EventArgs
	{
		public readonly T[] Items;

		public TagsControlEventArgs(T[] items)
		{
			Items = items;
		}
	}
}
