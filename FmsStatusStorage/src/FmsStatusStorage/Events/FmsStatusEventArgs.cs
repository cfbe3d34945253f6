/*
 * Pairs a status record with one of its status entries for handlers of status-change events; both
 * are fixed when the object is built and only read afterwards.
 */
using System;
using BosMon.Exceptions;

namespace FmsStatusStorage.Events
{
    public class FmsStatusEventArgs : EventArgs
    {
        private IFmsStatus m_item;
        private IFmsStatusItem m_status;

        public FmsStatusEventArgs(IFmsStatus item, IFmsStatusItem status)
        {
            // A null in either argument aborts construction, so Item and Status are never null on
            // a built instance.
            if (item == null || status == null)
                throw new BosMonArgumentNullException();

            m_item = item;
            m_status = status;
        }

        public IFmsStatus Item { get { return m_item; } }
        public IFmsStatusItem Status { get { return m_status; } }
    }
}
