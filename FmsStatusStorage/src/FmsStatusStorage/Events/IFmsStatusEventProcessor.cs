/*
 * Every operation comes in a numeric and a text address form; lookups exist as a plain getter and
 * as a Try pair that reports success through its return value.
 */
using System;
using BosMon.Data;
using BosMon.Data.Processors;

namespace FmsStatusStorage.Events
{
    /// <summary>
    /// Signature shared by the processor's change event and each status record's OnModified event.
    /// </summary>
    public delegate void FmsStatusEvenHandler(object sender, FmsStatusEventArgs e);

    // Interface für organisierte Endpunkte, die fertige Datenobjekte von FMS-Meldungen erhalten
    public interface IFmsStatusEventProcessor : IEventProcessor, IDisposable
    {
        void NewEvent(object sender, uint address, IFmsStatusItem status);
        void NewEvent(object sender, string address, IFmsStatusItem status);

        event FmsStatusEvenHandler StatusChangedEvent;

        IFmsStatus GetStatus(string address);
        IFmsStatus GetStatus(uint address);

        bool TryGetStatus(uint address, out IFmsStatus status);
        bool TryGetStatus(string address, out IFmsStatus status);
    }
}
