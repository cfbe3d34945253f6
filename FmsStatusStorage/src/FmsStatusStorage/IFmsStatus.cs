/*
 * Declares the read side of the storage: a status record per address with its address parts,
 * description, two current entries, change event and history, and the single entries with
 * timestamp, status, info, settable flags and direction. StorageState lists the activity states
 * the storage reports.
 */
using System;
using BosMon.Data.Descriptions;
using FmsStatusStorage.Core;
using FmsStatusStorage.Events;

namespace FmsStatusStorage
{
    public interface IFmsStatus
    {
        string Address { get; }
        FmsStatusElementDescription Description { get; set; }

        string Bos { get; }
        string Lkz { get; }
        string Okz { get; }
        string Fzg { get; }

        IFmsStatusItem Status1 { get; }
        IFmsStatusItem Status2 { get; }

        event FmsStatusEvenHandler OnModified;

        IFmsStatusItem[] GetHistory();
    }

    public interface IFmsStatusItem
    {
        long Timestamp { get; }
        byte Status { get; }
        byte Info { get; }
        /// <summary>
        /// The only settable member of an entry, so its flags can change after the entry is
        /// created.
        /// </summary>
        uint Flags { get; set; }

        // gibt die Richtung im Sinn von "von" bzw. "zu" einem Fahrzeug
        Direction GetDirection();

        FmsStatusDescription Description { get; }
    }

    public enum StorageState : int
    {
        None = 0,
        Running,
        Loading,
        Storing
    }
}
