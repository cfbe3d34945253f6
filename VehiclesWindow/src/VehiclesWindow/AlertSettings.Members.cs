using System.Collections.Generic;
using BosMon.UserManagement;
using TelegramFilter.Filter;

namespace VehiclesWindow
{
    /// <summary>
    /// The members of a vehicle group's settings that its callers use under other names: the
    /// group's vehicles (the entries), its header (the label), its filters (the primary list), its
    /// tags, its order (the level) and its mode.
    /// </summary>
    partial class AlertSettings
    {
        /// <summary>
        /// Which vehicles a group shows: its own list of addresses (Vehicle, "selected vehicles")
        /// or those its filters, tags and status select (Status, "all vehicles").
        /// </summary>
        public enum AlertMode
        {
            Vehicle,
            Status,
            SelectedList = Vehicle,
            All = Status
        }

        public IList<string> Controllers => GetEntries();

        public AlertMode Mode => GetMode();

        public OrderMode NewStatusPickMode => GetLevel();

        public void SetNewStatusPickMode(OrderMode value) => SetLevel(value);

        public string RadioName
        {
            get => GetLabel();
            set => SetLabel(value);
        }

        public FilterList FilterList => GetPrimaryFilters();

        public IAccountTag[] Tags => GetAccountTags();

        public void SetTags(IAccountTag[] value) => SetAccountTags(value);

        /// <summary>Whether the group's status filters are applied.</summary>
        public bool ShowDetailVehicles
        {
            get => GetIsActive();
            set => SetIsActive(value);
        }

        /// <summary>Whether vehicles without a description are shown too.</summary>
        public bool ShowWithoutFilters
        {
            get => GetEnabled();
            set => SetEnabled(value);
        }
    }
}
