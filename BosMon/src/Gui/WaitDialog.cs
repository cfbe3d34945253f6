using System;
using BosMon.Utils;

namespace BosMon.Gui
{
	/// <summary>
	/// Adds and removes items of the wait dialog registered by the host (WaitDialogHandler).
	/// </summary>
	public static class WaitDialog
	{
		public static void Add( WaitDialogItem item )
		{
			WaitDialogHandler.Add( item );
		}

		public static void Remove( WaitDialogItem item )
		{
			WaitDialogHandler.Remove( item );
		}

		/// <summary>
		/// Adds the item until the result is disposed; with showNow the queued items are shown at once.
		/// </summary>
		public static IDisposable Using( WaitDialogItem item, bool showNow )
		{
			Add( item );
			if( showNow ) {
				WaitDialogHandler.Handler?.ShowQueuedItems();
			}
			return new Remover( item );
		}

		private sealed class Remover : IDisposable
		{
			private WaitDialogItem m_item;

			public Remover( WaitDialogItem item )
			{
				m_item = item;
			}

			public void Dispose()
			{
				// Removed once, even if disposed again.
				if( m_item != null ) {
					Remove( m_item );
					m_item = null;
				}
			}
		}
	}
}
