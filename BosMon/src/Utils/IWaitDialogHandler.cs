/*
 * Declares adding and removing wait-dialog items and showing or hiding the dialog.
 */
using BosMon.Gui;

namespace BosMon.Utils
{
	public interface IWaitDialogHandler
	{
		void Add(WaitDialogItem task);
		void Remove(WaitDialogItem task);
		void ShowQueuedItems();
		void Hide();
		void Show();
	}
}
