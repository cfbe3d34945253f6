using System.Collections.Generic;
using BosMon.Data.Descriptions;
using FmsStatusStorage.Core;
using FmsStatusStorage.Events;

namespace FmsStatusStorage
{
    /// <summary>
    /// A vehicle (8 hex digits: BOS, country, place, vehicle) with its latest status in each direction (Status1 from
    /// the vehicle, Status2 to it) and every status it was given.
    /// </summary>
    internal sealed class FmsStatus : IFmsStatus
    {
        private readonly string address;
        private readonly List<IFmsStatusItem> history = new List<IFmsStatusItem>();
        private IFmsStatusItem status1;
        private IFmsStatusItem status2;

        public FmsStatus(string address, FmsStatusElementDescription description)
        {
            this.address = address;
            Description = description;
        }

        public static bool IsAddressValid(string address) => FmsFzgDescription.IsAddressValid(address);

        public string Address => address;
        public FmsStatusElementDescription Description { get; set; }
        public string Bos => address.Substring(0, 1);
        public string Lkz => address.Substring(1, 1);
        public string Okz => address.Substring(2, 2);
        public string Fzg => address.Substring(4, 4);
        public IFmsStatusItem Status1 => status1;
        public IFmsStatusItem Status2 => status2;

        public event FmsStatusEvenHandler OnModified;

        public IFmsStatusItem[] GetHistory()
        {
            lock (history)
                return history.ToArray();
        }

        /// <summary>
        /// Makes the item the status of its direction and adds it to the history (no event).
        /// </summary>
        public void Append(IFmsStatusItem item)
        {
            lock (history)
            {
                history.Add(item);
                if (item.GetDirection() == Direction.FromVehicle)
                    status1 = item;
                else
                    status2 = item;
            }
        }

        /// <summary>
        /// Appends the item; true (and OnModified) when it changes the status of its direction, or replaces an
        /// initial status.
        /// </summary>
        public bool AddFmsStatusItem(IFmsStatusItem item)
        {
            IFmsStatusItem current = item.GetDirection() == Direction.FromVehicle ? status1 : status2;
            bool changed = current == null || current.Status != item.Status || (current.Flags & FmsStatusItem.FLAG_IS_INITIAL_STATUS) != 0;
            Append(item);
            if (changed)
                OnModified?.Invoke(this, new FmsStatusEventArgs(this, item));
            return changed;
        }
    }
}
