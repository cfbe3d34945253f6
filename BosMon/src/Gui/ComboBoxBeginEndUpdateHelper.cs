/*
 * Suspends ComboBox redrawing for the lifetime of a using block: BeginUpdate at construction,
 * EndUpdate on disposal.
 */
using System;
using System.Windows.Forms;

namespace BosMon.Gui
{
    public class ComboBoxBeginEndUpdateHelper : IDisposable
    {
        private readonly ComboBox m_control;
        private bool m_isDisposed;

        public ComboBoxBeginEndUpdateHelper(ComboBox control)
        {
            // A null control throws before BeginUpdate, so no update is left open.
            m_control = control ?? throw new Exceptions.BosMonArgumentNullException();

            m_control.BeginUpdate();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Repeated Dispose calls reach EndUpdate once at most.
            if (!m_isDisposed)
            {
                if (isDisposing)
                {
                    m_control.EndUpdate();
                }

                m_isDisposed = true;
            }
        }
    }
}
