using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VehicleStatusManager;
using VehicleStatusManager.Models;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using TelegramStorage.Cache;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class ImageResources {

    private static global::System.Resources.ResourceManager _resourceMan;

    private static global::System.Globalization.CultureInfo _resourceCulture;

    /// <summary>
    ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
    /// </summary>
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        if (_resourceMan == null) {
            _resourceMan = new PlaceholderImages(ResourceStrings.pe(-1305854288), typeof(ImageResources).Assembly);
        }
        return _resourceMan;
    }

    /// <summary>
    ///   Возвращает культуру, используемую при обращениях к ресурсам с помощью этого класса.
    /// </summary>
    internal static global::System.Globalization.CultureInfo GetCulture() {
        return _resourceCulture;
    }

    /// <summary>
    ///   Перезаписывает свойство CurrentCulture текущего потока для всех
    ///   обращений к ресурсу с помощью этого класса привязки strong, типизированного.
    /// </summary>
    internal static void SetCulture(global::System.Globalization.CultureInfo value) {
        _resourceCulture = value;
    }

    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap GetBitmap1() {
        return ((System.Drawing.Bitmap)(GetResourceManager().GetObject("document_local_128", _resourceCulture)));
    }

    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap GetBitmap2() {
        return ((System.Drawing.Bitmap)(GetResourceManager().GetObject("Насос", _resourceCulture)));
    }

    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap GetBitmap3() {
        return ((System.Drawing.Bitmap)(GetResourceManager().GetObject("Помпа", _resourceCulture)));
    }

    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap GetBitmap4() {
        return ((System.Drawing.Bitmap)(GetResourceManager().GetObject("химия", _resourceCulture)));
    }

    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap GetBitmap5() {
        return ((System.Drawing.Bitmap)(GetResourceManager().GetObject("цилиндры", _resourceCulture)));
    }
}

/// <summary>
/// Summary description for VehiclesWindowForm.
/// </summary>
internal sealed class HistoryForm : global::System.Windows.Forms.Form
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private TelegramListView last;
    private static Size? size;
    private readonly VehicleStatusView vehicleView;


    public HistoryForm(MdiFormSettings owner, VehicleStatusView vehicleView)
    {
        //
        // Required for Windows Form Designer support
        //
        this.InitializeComponent();
        if (size.HasValue)
            this.Size = size.Value;
        this.last.dateFormatter = owner;
        this.vehicleView = vehicleView;
    }

    private async Task<List<StatusTelegram>> RetrieveStatusTelegramsAsync()
    {
        var telegrams = new List<StatusTelegram>();
        await vehicleView.GetVehicle().RetrieveHistoryAsync(100, TelegramCache.ORDER.FROM_BEGIN, delegate (ITelegram x, System.Threading.CancellationToken c)
    {
        StatusTelegram tx; if ((tx = x as StatusTelegram) != null)
        {
            telegrams.Add(tx);
        }

        return Task.FromResult(true);
    }, System.Threading.CancellationToken.None);
        return telegrams;
    }

    private async void HistoryForm_Load(object x, EventArgs e)
    {
        var telegrams = await RetrieveStatusTelegramsAsync();
        last.SetTelegrams(telegrams);
    }

    protected override void WndProc(ref Message m)
    {
        base.WndProc(ref m);
    }

    private void HistoryForm_FormClosed(object x, FormClosedEventArgs e)
    {
    }

    private void OnListNotification(object x, EventArgs e)
    {
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.last = new TelegramListView();
        SuspendLayout();
        this.last.Dock = DockStyle.Fill;
        this.last.SetTelegrams(null);
        this.last.AddDoubleClickHandler(new EventHandler(OnListNotification));
        this.last.Location = new Point(0, 0);
        this.last.Name = "vehicleStatusElement";
        this.last.Size = new Size(296, 264);
        this.last.TabIndex = 0;
        //
        // VehiclesWindowForm
        //
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(296, 264);
        ControlBox = false;
        Controls.Add(this.last);
        FormBorderStyle = FormBorderStyle.SizableToolWindow;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "VehiclesWindowForm";
        ShowInTaskbar = false;
        ShowIcon = false;
        StartPosition = FormStartPosition.Manual;
        Load += new EventHandler(HistoryForm_Load);
        FormClosed += new FormClosedEventHandler(HistoryForm_FormClosed);
        ResizeEnd += delegate (object x, EventArgs e)
    {
        size = Size;
    };
        ResumeLayout(false);
    }
    #endregion
}
