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
    }
}
