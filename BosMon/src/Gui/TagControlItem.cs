using System;
using BosMon.Exceptions;
using System.Windows.Forms;

namespace BosMon.Gui
{
	public class TagControlItem
	{
		public TagControlItem(string text)
		{
			// Text is required because the control sorts and measures items by it.
			this.Text = text ?? throw new BosMonArgumentNullException(nameof(text));
		}

		public string Text { get; }

		public object Tag { get; set; }

		/// <summary>
		/// Raised with this item as sender when its close button is clicked.
		/// </summary>
		public event EventHandler CloseClick;

		internal void OnCloseClick()
		{
			CloseClick?.Invoke(this, EventArgs.Empty);
		}
	}
}
