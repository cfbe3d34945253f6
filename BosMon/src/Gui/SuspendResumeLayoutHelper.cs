using System;
using System.Windows.Forms;

namespace BosMon.Gui
{
	/// <summary>
	/// Suspends the control's layout from construction until Dispose, which resumes it with the
	/// given performLayout.
	/// </summary>
	public class SuspendResumeLayoutHelper : IDisposable
	{
		private readonly Control m_control;
		private readonly bool m_performLayout;
		private bool m_isDisposed;

		public SuspendResumeLayoutHelper(Control control, bool performLayout)
		{
			m_control = control ?? throw new Exceptions.BosMonArgumentNullException();
			m_performLayout = performLayout;

			m_control.SuspendLayout();
		}

		public void Dispose()
		{
			// ResumeLayout runs at most once.
			if (!m_isDisposed)
			{
				m_control.ResumeLayout(m_performLayout);
				m_isDisposed = true;
			}
		}
	}
}
