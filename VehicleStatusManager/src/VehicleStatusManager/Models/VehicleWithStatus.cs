/*
 * Keeps the latest status telegram sent from and to one addressed vehicle, plus an optional
 * vehicle description, and tells subscribers when a telegram counts as a change. ApplyTelegram
 * compares an incoming telegram with the one stored for its direction, replaces it unless the
 * configured ignore list names its status, and then raises OnModified. Subscriptions are managed
 * without locks through compare-and-swap on the handler field. For persistence the object writes
 * its address, a GPS id and both telegrams through the BosMon serialization writer.
 */
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using System;
using System.Linq;

namespace VehicleStatusManager.Models
{
    public sealed class VehicleWithStatus : IVehicleWithStatus, IBosMonSerializable
    {
        public enum XML_DESCRIPTION
        {
            None,

            Short,

            Full
        }

        [Flags]
        public enum XML_STATES
        {
            Status1 = 0,

            Status2 = 1,

            Status3 = 2
        }

        readonly string iAddress;

        /// <summary>
        /// Address and both telegrams are required and description may be null; the address must
        /// pass VehicleDescription.IsAddressValid and each telegram must carry the direction
        /// matching its slot, otherwise a BosMonArgumentException is thrown.
        /// </summary>
        public VehicleWithStatus(string address, VehicleDescription description, StatusTelegram fromVehicleStatus, StatusTelegram toVehicleStatus)
        {
            if (address == null)
                throw new BosMonArgumentNullException(nameof(address));

            if (fromVehicleStatus == null)
                throw new BosMonArgumentNullException(nameof(fromVehicleStatus));

            if (toVehicleStatus == null)
                throw new BosMonArgumentNullException(nameof(toVehicleStatus));

            iAddress = address;

            this.iStatus1 = fromVehicleStatus;
            this.iStatus2 = toVehicleStatus;

            if (!IsAddressValid(address))
                throw new BosMonArgumentException();
            if (fromVehicleStatus.Direction != StatusTelegram.DIRECTION.FromTrain)
                throw new BosMonArgumentException();
            if (toVehicleStatus.Direction != StatusTelegram.DIRECTION.ToTrain)
                throw new BosMonArgumentException();

            this.iDescription = description;
        }

        VehicleStatusEvenHandler iEventHandlerCache;

        public string Address
        {
            get { return iAddress; }
        }

        /// <summary>
        /// Combines or removes the handler on a local copy and publishes it with CompareExchange,
        /// retrying when another thread changed the field meanwhile: if this thread read null but
        /// another stored h1 first, the exchange returns h1, the loop repeats and combines with h1
        /// so neither handler is lost.
        /// </summary>
        public event VehicleStatusEvenHandler OnModified
        {
            add
            {
                VehicleStatusEvenHandler cache;
                VehicleStatusEvenHandler cache2;

                cache = iEventHandlerCache;

                do
                {
                    cache2 = cache;
                    VehicleStatusEvenHandler cache3 = (VehicleStatusEvenHandler)Delegate.Combine(cache, value);
                    cache = System.Threading.Interlocked.CompareExchange(ref iEventHandlerCache, cache3, cache2);
                } while (cache != cache2);
            }
            remove
            {
                VehicleStatusEvenHandler cache;
                VehicleStatusEvenHandler cache2;

                cache = iEventHandlerCache;

                do
                {
                    cache2 = cache;

                    VehicleStatusEvenHandler cache3 = (VehicleStatusEvenHandler)Delegate.Remove(cache, value);
                    cache = System.Threading.Interlocked.CompareExchange(ref iEventHandlerCache, cache3, cache2);
                } while (cache != cache2);
            }
        }

        public static bool IsAddressValid(string address)
        {
            return VehicleDescription.IsAddressValid(address);
        }

        VehicleDescription iDescription;

        public VehicleDescription Description
        {
            get { return this.iDescription; }
            set { this.iDescription = value; }
        }

        /// <summary>
        /// A telegram counts as a change when no telegram is stored for its direction, its status
        /// differs from the stored one, or the stored one has flag 8 set. Example from the vehicle:
        /// stored status 3, incoming 3 without flag 8 gives false and no event; incoming 4 not in
        /// IgnoreFromVehicleStates replaces the stored telegram and returns true; incoming 4 that
        /// is in the list still returns true and raises the event but keeps 3 stored. Any direction
        /// other than FromTrain is treated as to the vehicle.
        /// </summary>
        internal bool ApplyTelegram(StatusTelegram telegram)
        {
            bool wasAdded = false;

            if (telegram.Direction == StatusTelegram.DIRECTION.FromTrain)
            {
                if (iStatus1 == null || iStatus1.Status != telegram.Status || iStatus1.IsFlagSet(8u))
                {
                    wasAdded = true;
                    if (iStatus1 == null || !VehicleStatusManagerPlugin.IgnoreFromVehicleStates.Contains(telegram.Status))
                        iStatus1 = telegram;
                }
            }
            else
            {
                if (iStatus2 == null || iStatus2.Status != telegram.Status || iStatus2.IsFlagSet(8u))
                {
                    wasAdded = true;
                    if (iStatus2 == null || !VehicleStatusManagerPlugin.IgnoreToVehicleStates.Contains(telegram.Status))
                        iStatus2 = telegram;
                }
            }

            // The event arguments carry the incoming telegram, which is not necessarily the one
            // now stored.
            if (wasAdded)
                iEventHandlerCache?.Invoke(this, new VehicleStatusEventArgs(this, telegram));

            return wasAdded;
        }

        StatusTelegram iStatus1;
        StatusTelegram iStatus2;
        uint iQualitativeLocationGpsId;

        public StatusTelegram Status1
        {
            get
            {
                return iStatus1;
            }
        }

        public StatusTelegram Status2
        {
            get
            {
                return iStatus2;
            }
        }

        /// <summary>
        /// A vehicle here keeps two statuses (from and to the vehicle); there is no third.
        /// </summary>
        public StatusTelegram Status3
        {
            get { return null; }
        }

        public override string ToString()
        {
            return Address;
        }

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            writer.Begin();

            writer.Write("address", Address);
            writer.Write(nameof(this.iQualitativeLocationGpsId), (long)this.iQualitativeLocationGpsId);
            writer.Write("iStatus", new StatusTelegram[] { iStatus1, iStatus2 }, null);

            writer.End();
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return GetType().Name;
        }
    }
}
