using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Cryptography;
using BosMon;
using BosMon.Collections;

namespace BosMon.UserManagement
{
    public interface IId
    {
        int Id { get; }
    }

    public interface IUserName
    {
        string LoginName { get; }
    }

    /// <summary>
    /// Combines account, observable, login name, disposal and numeric id contracts, so one object
    /// serves as account, list item and observer source.
    /// </summary>
    public interface IDeviceAccountSettings : IAccountSettings, IObservableItem<IAccountSettings>, IUserName, IDisposable, IId
    {
        IAddressList Addresses { get; }

        string Description { get; set; }

        DEVICE_TYPE GetDeviceType();

        void Reset();
        /// <summary>
        /// Overload of Reset that also takes a password to apply.
        /// </summary>
        void Reset(string password);

        bool PasswordLocked { get; set; }

        string SerialNumber { get; set; }

        bool PushRegistered { get; set; }

        /// <summary>
        /// Second key the device's push payloads are transformed with.
        /// </summary>
        string PasswordAdditional { get; }

        /// <summary>
        /// Volume of the alert tones on the device.
        /// </summary>
        int RingToneVolume { get; }

        /// <summary>
        /// Whether an alarm of the given system is critical (flash) on this device.
        /// </summary>
        bool IsCritical(int systemId);
    }
}
