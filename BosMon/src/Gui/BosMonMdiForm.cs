using System;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Prefs;

namespace BosMon.Gui
{
	/// <summary>
	/// Base of the plug-in windows. It registers itself with the host when first shown (as MDI
	/// child or free window, see IsMdi), takes its place and size from the configuration and
	/// writes them back, and raises FormDeleting when the user closes it for good.
	/// </summary>
	public class BosMonMdiForm : Form, IBosMonMdiForm
	{
		private readonly BosMonMdiFormConfiguration m_configuration;
		private bool m_isMdi;
		private bool m_fixedForm;
		private bool m_registered;
		private bool m_loaded;
		private FormBorderStyle m_borderStyle;

		/// <summary>
		/// Raised when the user closes the window (not when the program or the main window closes),
		/// so its settings can be removed.
		/// </summary>
		public event EventHandler FormDeleting;

		public BosMonMdiForm(BosMonMdiFormConfiguration configuration)
			: this(null, configuration)
		{
		}

		public BosMonMdiForm(string name, BosMonMdiFormConfiguration configuration)
		{
			m_configuration = configuration ?? throw new BosMonArgumentNullException(nameof(configuration));
			m_isMdi = configuration.IsMdiChild;
			this.Name = name;
			this.Text = configuration.WindowTitle;
		}

		public int Id => m_configuration.Id;

		BosMonMdiFormConfiguration IBosMonMdiForm.Configuration => m_configuration;

		public string WindowTitle
		{
			get => m_configuration.WindowTitle;
			set
			{
				m_configuration.WindowTitle = value;
				this.Text = value;
			}
		}

		/// <summary>
		/// A fixed window has no border, so it cannot be moved or sized.
		/// </summary>
		public bool FixedForm
		{
			get => m_fixedForm;
			set
			{
				if (value == m_fixedForm)
					return;
				m_fixedForm = value;
				if (value)
				{
					m_borderStyle = this.FormBorderStyle;
					this.FormBorderStyle = FormBorderStyle.None;
				}
				else
				{
					this.FormBorderStyle = m_borderStyle;
				}
			}
		}

		/// <summary>
		/// Changing it on a shown window registers the window with the host again in the new mode.
		/// </summary>
		public bool IsMdi
		{
			get => m_isMdi;
			set
			{
				if (value == m_isMdi)
					return;
				m_isMdi = value;
				if (m_registered)
				{
					Instance.Host.UnRegisterForm(this);
					Instance.Host.RegisterForm(this, value);
				}
			}
		}

		/// <summary>
		/// Applies the configuration's MDI mode.
		/// </summary>
		public void UpdateMdiMode()
		{
			this.IsMdi = m_configuration.IsMdiChild;
		}

		protected override void SetVisibleCore(bool value)
		{
			// Registered before the first showing, so the host can make it an MDI child first.
			if (value && !m_registered && Instance.Host != null)
			{
				m_registered = true;
				Instance.Host.RegisterForm(this, m_isMdi);
			}
			base.SetVisibleCore(value);
		}

		protected override void OnLoad(EventArgs e)
		{
			this.StartPosition = FormStartPosition.Manual;
			this.Location = m_configuration.WindowLocation;
			this.Size = m_configuration.WindowSize;
			this.WindowState = m_configuration.WindowState;
			m_loaded = true;
			base.OnLoad(e);
		}

		protected override void OnMove(EventArgs e)
		{
			base.OnMove(e);
			this.StoreBounds();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.StoreBounds();
		}

		private void StoreBounds()
		{
			if (!m_loaded)
				return;
			// Place and size are kept from the normal state, so a maximized window restores to them.
			if (this.WindowState == FormWindowState.Normal)
			{
				m_configuration.WindowLocation = this.Location;
				m_configuration.WindowSize = this.Size;
			}
			m_configuration.WindowState = this.WindowState;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (!e.Cancel && e.CloseReason == CloseReason.UserClosing && !(Instance.Host != null && Instance.Host.IsClosing))
			{
				FormDeleting?.Invoke(this, EventArgs.Empty);
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			if (m_registered)
			{
				m_registered = false;
				Instance.Host.UnRegisterForm(this);
			}
		}
	}
}
