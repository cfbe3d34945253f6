/*
 * Routes wait-dialog add, remove, show and hide calls to one process-wide IWaitDialogHandler that
 * the setter accepts only once.
 */
using BosMon.Exceptions;
using BosMon.Gui;

namespace BosMon.Utils
{
    public static class WaitDialogHandler
    {
        private static IWaitDialogHandler m_s_handler = null;

        public static IWaitDialogHandler Handler
        {
            get => m_s_handler;
            set
            {
                if (value == null)
                    throw new BosMonArgumentNullException();

                // A second assignment throws even when given the same instance, so the handler can
                // never be replaced or cleared.
                if (m_s_handler != null)
                    throw new BosMonInternalException();

                m_s_handler = value;
            }
        }

        public static void Add(WaitDialogItem task)
        {
            // Before a handler is installed, these calls are dropped rather than queued.
            m_s_handler?.Add(task);
        }

        public static void Remove(WaitDialogItem task)
        {
            m_s_handler?.Remove(task);
        }

        public static void Hide()
        {
            m_s_handler?.Hide();
        }

        public static void Show()
        {
            m_s_handler?.Show();
        }
    }
}
