/*
 * Wraps ListBox BeginUpdate and EndUpdate in a disposable so a using block pairs them, even when
 * an exception leaves the block.
 */
using System;
using System.Windows.Forms;

namespace BosMon.Gui
{
    public class ListBoxBeginEndUpdateHelper : IDisposable
    {
        private readonly ListBox m_control;
        private bool m_isDisposed;

        public ListBoxBeginEndUpdateHelper(ListBox control)
        {
            m_control = control ?? throw new Exceptions.BosMonArgumentNullException();

            // Drawing stays suspended until Dispose runs; never disposing leaves the list
            // unrefreshed.
            m_control.BeginUpdate();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // The flag keeps EndUpdate from being called twice.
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
