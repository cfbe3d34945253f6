/*
 * Menu item carrying a SystemMenu reference and a flags value, which is 2048 when its text is "-"
 * and 0 otherwise; it re-exposes the base MenuID publicly.
 */
using BosMon.Exceptions;
using System;
using System.Windows.Forms;

namespace BosMon.Gui
{
	public class SystemMenuItem : MenuItem
	{
		private SystemMenu menu_;
		private int flags_;

		public int Flags => this.flags_;

		public SystemMenu SystemMenu
		{
			get => this.menu_;
			set => this.menu_ = value;
		}

		public SystemMenuItem(string text)
		  : base(text)
		{
			if (!(text == "-"))
				return;
			this.flags_ = 2048;
		}

		public new int MenuID => base.MenuID;
	}
}
