/*
 * Shows a vehicle's telegram history in a tool window: on load it asks the vehicle for up to 100
 * telegrams, newest first, keeps only status telegrams and hands them to the list view. The last
 * size set by resizing is stored statically and applied to later windows, and double-clicking the
 * list closes the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon.Data.Telegrams;
using TelegramStorage.Cache;
using VehicleStatusManager.Models;


// ReSharper disable once CheckNamespace
internal sealed class TelegramHistoryForm : Form
		{

		/// <summary>
		/// Shared by every instance; it stays null until a resize ends, so until then windows open
		/// at the designer size.
		/// </summary>
		private static Size? _savedSize = null;

		private readonly VehicleStatusView _vehicleStatus;

		private readonly IContainer _components = null;

		private TelegramListView _vehicleControl1;

		public TelegramHistoryForm(MdiFormSettings settings, VehicleStatusView vehicleStatus)
			{
				InitializeComponent();

				if (_savedSize.HasValue) {
					Size = _savedSize.Value;
				}
				this._vehicleControl1.dateFormatter = settings;
				this._vehicleStatus = vehicleStatus;
			}

		private async Task<List<StatusTelegram>> GetTelegramHistory()
			{
				var telegrams = new List<StatusTelegram>();

				await this._vehicleStatus.GetVehicle().RetrieveHistoryAsync(100, TelegramCache.ORDER.DESC,
					delegate(ITelegram telegram, CancellationToken cancellationToken) {
						var statusTelegram = telegram as StatusTelegram;
						if (statusTelegram != null)
							telegrams.Add(statusTelegram);
						return Task.FromResult(true);
					}, CancellationToken.None);

				return telegrams;
			}

		private async void TelegramHistoryForm_Load(object sender, EventArgs eventArgs)
			{
				// The await resumes on the UI thread, so the list view is filled there once the
				// history arrives.
				var list = await this.GetTelegramHistory();
				this._vehicleControl1.SetTelegrams(list);
			}

		protected override void Dispose(bool disposing)
			{
				if (disposing && (this._components != null)) {
					this._components.Dispose();
				}
				base.Dispose(disposing);
			}

		private void InitializeComponent()
			{
				this._vehicleControl1 = new TelegramListView();
				this.SuspendLayout();
				this._vehicleControl1.Dock = System.Windows.Forms.DockStyle.Fill;
				this._vehicleControl1.Location = new System.Drawing.Point(0, 0);
				this._vehicleControl1.Name = "_vehicleControl1";
				this._vehicleControl1.Size = new System.Drawing.Size(306, 285);
				this._vehicleControl1.SetTelegrams(null);
				this._vehicleControl1.TabIndex = 0;
				this._vehicleControl1.AddMouseDoubleClickHandler(new System.Windows.Forms.MouseEventHandler(delegate(object sender, MouseEventArgs evt) {
					if (evt.Clicks > 1) {
						this.Close();
					}
				}));
				// 
				// TelegramHistoryForm
				// 
				this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				this.ClientSize = new System.Drawing.Size(306, 285);
				this.Controls.Add(this._vehicleControl1);
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.Name = "VehiclesWindow";
				this.ShowIcon = false;
				this.ShowInTaskbar = false;
				this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
				this.Text = "Історія проходження телеграм";
				this.Load += this.TelegramHistoryForm_Load;
				this.ResizeEnd += delegate {
					_savedSize = Size;
				};

				this.ResumeLayout(false);
			}

		}
