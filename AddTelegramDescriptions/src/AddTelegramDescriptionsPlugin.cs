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
		AddTelegramDescriptionsController controller;

		public override void InitializePlugin() {
			base.InitializePlugin();
			controller = new AddTelegramDescriptionsController(this);
			controller.AddDescriptionsActionListener((s, e) => OnAction?.Invoke(s, e));
			controller.AddDescriptionsModifiedHandler((s, e) => OnModified?.Invoke(s, e));
			controller.GetTetraIssiProvider().AddModifiedHandler((s, e) => OnVehicleModified?.Invoke(s, e));
			controller.GetDescriptionRegistry().AddModifiedHandler((s, e) => OnStatusModified?.Invoke(s, e));
		}

		public override void StartPlugin() {
			base.StartPlugin();
			controller.Start();
		}

		public override void StopPlugin() {
			base.StopPlugin();
			controller.Stop();
		}

		static AddTelegramDescriptionsController Controller { get { return AddTelegramDescriptionsController.GetInstance(); } }

		public static AddTelegramDescriptionsState AddTelegramDescriptionsState {
			get { return Controller == null ? AddTelegramDescriptionsState.None : Controller.GetState(); }
		}

		/// <summary>The FMS descriptions of an address (8 hex digits: BOS, country, place, vehicle) and status.</summary>
		public static FmsDescription Get(uint key, uint status, uint info) {
			if (Controller == null)
				return null;
			FmsDescription description = new FmsDescription();
			description.FmsBosDescription = Controller.GetFmsProvider().GetBosTable().Get(key >> 28);
			description.FmsLkzDescription = Controller.GetFmsProvider().GetLkzCache().Get(key >> 24);
			description.FmsOkzDescription = Controller.GetFmsProvider().GetOkzCache().Get(key >> 16);
			description.FmsFzgDescription = Controller.GetTetraIssiProvider().Descriptions.Get(key);
			description.FmsDirectionDescription = Controller.GetFmsProvider().GetDirections().Get(info);
			return description;
		}

		public static TetraIssiDescription GetTetraIssiDescription(string issi) {
			return Controller?.GetTetraIssiProvider().LocationDescriptions.GetByIssiText(issi);
		}

		public static TetraGssiDescription GetTetraGssiDescription(string gssi) {
			return Controller?.GetTetraGssiProvider().GetByAddressText(gssi);
		}

		public static TetraGssiDescription[] GetTetraGssiDescriptions(bool withEmpty) {
			return Controller == null ? new TetraGssiDescription[0] : Controller.GetTetraGssiProvider().ToArray(withEmpty);
		}

		public static VehicleDescription GetVehicleDescription(string address) {
			return Controller?.GetTetraIssiProvider().CreateVehicleDescription(address);
		}

		public static VehicleDescription[] GetVehicleDescriptions(bool withEmpty) {
			return Controller == null ? new VehicleDescription[0] : Controller.GetTetraIssiProvider().ToArray(withEmpty);
		}

		public static StatusDescription GetStatusDescription(string status, StatusDescription.DIRECTION direction) {
			return Controller?.GetDescriptionRegistry().Get(Controller.GetDescriptionRegistry().EncodeKey(status, direction));
		}

		public static StatusDescription[] GetStatusDescriptions(bool withEmpty) {
			return Controller == null ? new StatusDescription[0] : Controller.GetDescriptionRegistry().ToArray(withEmpty);
		}

		/// <summary>Attaches the descriptions of a telegram (as on the pre-event); false without the plug-in.</summary>
		public static bool AddDescription(ITelegram telegram) {
			if (Controller == null || telegram == null)
				return false;
			Controller.DescribeTelegram(telegram);
			return true;
		}

		/// <summary>Saves the changed descriptions; in the background unless foreground, waiting for it if wait.</summary>
		public static void SaveRecords(bool foreground, bool wait) {
			if (Controller == null)
				return;
			if (foreground) {
				Controller.ApplyDescriptionState(true, true);
				return;
			}
			System.Threading.Tasks.Task task = System.Threading.Tasks.Task.Run(() => Controller.ApplyDescriptionState(true, true));
			if (wait)
				task.Wait();
		}
	}
}
