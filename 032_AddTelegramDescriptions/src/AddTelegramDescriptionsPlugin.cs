using System;

using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using BosMon.Plugins;

namespace AddTelegramDescriptions {
	/// <summary>
	/// The plug-in: creates the <see cref="AddTelegramDescriptionsController"/> and gives the other
	/// parts the extension slots, the description look-ups and the change events through statics.
	/// </summary>
	public partial class AddTelegramDescriptionsPlugin : BosMonPlugin {
		public override string PluginName { get { return "AddTelegramDescriptions"; } }

		public override string PluginDescription { get { return ResourceStrings.GetString(401568809); } }

		public override int PluginVersion { get { return 1; } }

		public override PluginType PluginType { get { return PluginType.Processor; } }

		/// <summary>Extension slot of the full description of a telegram.</summary>
		public static int TelegramDescriptionIndex { get; private set; } = -1;

		/// <summary>Extension slot of the short description text of a telegram.</summary>
		public static int TelegramShortDescriptionIndex { get; private set; } = -1;

		internal static void SetTelegramDescriptionIndex(int index) {
			TelegramDescriptionIndex = index;
		}

		internal static void SetTelegramShortDescriptionIndex(int index) {
			TelegramShortDescriptionIndex = index;
		}

		/// <summary>Raised when the descriptions as a whole change state.</summary>
		public static event EventHandler<DescriptionsActionEventArgs> OnAction;

		/// <summary>Raised when a description is added, changed or deleted.</summary>
		public static event EventHandler<DescriptionsModifiedEventArgs> OnModified;

		/// <summary>Raised when a vehicle (ISSI) description is added, changed or deleted.</summary>
		public static event EventHandler<DescriptionsModifiedEventArgs> OnVehicleModified;

		/// <summary>Raised when a status description is added, changed or deleted.</summary>
		public static event EventHandler<DescriptionsModifiedEventArgs> OnStatusModified;
		// TEMPORARY (first commit, so that other parts can build against the statics): the bodies
		// move to AddTelegramDescriptionsPlugin.Lookup.cs once the controller builds.
		public static AddTelegramDescriptionsState AddTelegramDescriptionsState { get { throw new NotImplementedException(); } }
		public static FmsDescription Get(uint key, uint status, uint info) { throw new NotImplementedException(); }
		public static TetraIssiDescription GetTetraIssiDescription(string issi) { throw new NotImplementedException(); }
		public static TetraGssiDescription GetTetraGssiDescription(string gssi) { throw new NotImplementedException(); }
		public static TetraGssiDescription[] GetTetraGssiDescriptions(bool withEmpty) { throw new NotImplementedException(); }
		public static VehicleDescription GetVehicleDescription(string address) { throw new NotImplementedException(); }
		public static VehicleDescription[] GetVehicleDescriptions(bool withEmpty) { throw new NotImplementedException(); }
		public static StatusDescription GetStatusDescription(string status, StatusDescription.DIRECTION direction) { throw new NotImplementedException(); }
		public static StatusDescription[] GetStatusDescriptions(bool withEmpty) { throw new NotImplementedException(); }
		public static bool AddDescription(ITelegram telegram) { throw new NotImplementedException(); }
		public static void SaveRecords(bool foreground, bool wait) { throw new NotImplementedException(); }
	}
}
