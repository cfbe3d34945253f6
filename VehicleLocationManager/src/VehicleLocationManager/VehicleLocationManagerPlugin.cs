/*
 * Ties the vehicle location controller to the host's plugin lifecycle. InitializePlugin builds the
 * controller, and StartPlugin and StopPlugin pass on to it after the base class has run.
 * DeInitialize disposes the controller under a guard flag.
 */
using System;
using BosMon.Plugins;

namespace VehicleLocationManager
{
    /// <summary>
    /// VehicleLocationManager Plugin for BosMon
    /// </summary>
    public class VehicleLocationManagerPlugin : BosMonPlugin
    {
        /// <summary>
        /// VehicleLocationManagerPlugin plugin name.
        /// </summary>
        public override string PluginName => StringTable.gr(-264615514);
        /// <summary>
        /// VehicleLocationManagerPlugin plugin description.
        /// </summary>
        public override string PluginDescription => StringTable.gr(-264615540);
        /// <summary>
        /// VehicleLocationManagerPlugin plugin version.
        /// </summary>
        public override int PluginVersion => 1;
        /// <summary>
        /// VehicleLocationManagerPlugin plugin type.
        /// </summary>
        public override PluginType PluginType => PluginType.Generic;

		private bool _initialized = false;
		private VehicleLocationController _controller;

		/// <inheritdoc />
		public VehicleLocationManagerPlugin()
		{
		}

		/// <inheritdoc />
		public override void InitializePlugin()
		{
			base.InitializePlugin();

			// The controller exists only after this runs; StartPlugin and StopPlugin dereference
			// it, so InitializePlugin must run first.
			this._controller = new VehicleLocationController(this);
		}

		/// <inheritdoc />
		public override void StartPlugin()
		{
			base.StartPlugin();

			// The base class starts before the controller does, and StopPlugin likewise stops the
			// base class first.
			this._controller.Start();
		}

		/// <inheritdoc />
		public override void StopPlugin()
		{
			base.StopPlugin();

			this._controller.Stop();
		}

		/// <inheritdoc />
		protected override void DeInitialize()
		{
			base.DeInitialize();
			// Disposal only happens while _initialized is true; any exception from Dispose is
			// swallowed, so deinitialization still resets the flag.
			if (this._initialized)
			{
				try
				{
					if (this._controller != null)
					{
						this._controller.Dispose();
						// Clearing the reference keeps the same controller from being disposed
						// twice.
						this._controller = null;
					}
				}
				catch (Exception)
				{
				}
				this._initialized = false;
			}
		}
    }
}
