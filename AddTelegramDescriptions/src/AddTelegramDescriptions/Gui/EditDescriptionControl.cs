using System.Windows.Forms;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions.Gui
{
	/// <summary>
	/// Base of the controls that edit one description: the edited item, whether the user changed
	/// anything, and SaveIntoNewItem, which builds a new description from the input into Item.
	/// </summary>
	public abstract class EditDescriptionControl : UserControl
	{
		public IDescription Item { get; protected set; }

		public bool Modified { get; private set; }

		protected void SetModified()
		{
			Modified = true;
		}

		public abstract void SaveIntoNewItem();
	}
}
