/*
 * Holds one Windows Forms control, which the constructor stores through SetControl; subclasses can
 * swap it with SetControl and override Reset and Dispose, which do nothing here.
 */
using System;
using System.Windows.Forms;
using VehicleStatusManager;
using VehicleStatusManager.Models;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using TelegramStorage.Cache;

internal class ControlHolder : IDisposable
{
     private System.Windows.Forms.Control component;

    public ControlHolder(System.Windows.Forms.Control component)
    {
        SetControl(component);
    }

    public System.Windows.Forms.Control GetControl()
    {
        return (this.component);
    }

    protected void SetControl(System.Windows.Forms.Control value)
    {
        this.component = value;
    }

    public virtual void Reset() { }

    public virtual void Dispose() { }
}
