/*
 * Disposable event processor exposing response groups, a default group and account connectors, and
 * resolving user account settings to their response accounts.
 */
using System;

using BosMon.UserManagement;
using BosMon.Data.Processors;


namespace ResponseManager
{
    public interface IResponseEventProcessor
        : IEventProcessor,
        IDisposable
    {
        IResponseGroup DefaultGroup { get; }

        IResponseGroupCollection Groups { get; }


        IResponseAccountConnectorCollection Connectors { get; }


        IResponseAccount GetResponseAccount(
            IAccountSettings account);
    }
}
