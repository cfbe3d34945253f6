using BosMon.Exceptions;

namespace TetraEvents
{
    /// <summary>
    /// The plug-in's worker, written from its caller TetraEventsPlugin: created in InitializePlugin, it registers the
    /// TETRA alarm actions (through TetraEventsHelper) before the alarm plug-in attaches the providers in its start;
    /// StartWork/StopWork start and stop the helper.
    /// </summary>
    class TetraEventMonitor
    {
        readonly TetraEventsHelper m_helper;

        public TetraEventMonitor(TetraEventsPlugin plugin)
        {
            m_helper = new TetraEventsHelper(plugin ?? throw new BosMonArgumentNullException(nameof(plugin)));
        }

        public void StartWork()
        {
            m_helper.Start();
        }

        public void StopWork()
        {
            m_helper.Stop();
        }
    }
}
