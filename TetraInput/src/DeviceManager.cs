/*
 * Looks up a terminal by id among the session's sources and exposes its device's state, identity
 * data and group switching. Each public method goes through RequireDevice. It throws
 * BosMonNotFoundException with the same message both when no source has the id and when the source
 * has no device.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Exceptions;
using TetraInput.Models;

internal sealed class DeviceManager
{
    private readonly TetraInputSession deviceData;

    public DeviceManager(TetraInputSession deviceData)
    {
        this.deviceData = deviceData ?? throw new BosMonArgumentNullException(nameof(deviceData));
    }

    private TetraSource ResolveTerminal(int terminalId)
    {
        IEnumerable<TetraSource> devicesList = deviceData.GetSources();

        // Takes the first source with a matching id, so a later source with a duplicate id is
        // never reached.
        Func<TetraSource, bool> predicate = (TetraSource x) => x.Id == terminalId;
        return System.Linq.Enumerable.FirstOrDefault(devicesList, predicate) ?? throw new BosMonNotFoundException(string.Format("デバイスが見つかりません (ターミナルID: {0})", terminalId));
    }

    private TetraDevice RequireDevice(int terminalId)
    {
        TetraSource terminal = ResolveTerminal(terminalId);
        return terminal.GetDevice() ?? throw new BosMonNotFoundException(string.Format("デバイスが見つかりません (ターミナルID: {0})", terminalId));
    }

    public TetraDevice.DeviceState GetDeviceType(int terminalId)
    {
        TetraDevice device = RequireDevice(terminalId);
        return device.GetState();
    }

    public DeviceInfoSet GetDeviceInfo(int terminalId)
    {
        TetraDevice device = RequireDevice(terminalId);

        // Collects the device's ITSI, manufacturer, model, serial number and version into one set.
        DeviceInfoSet result = new DeviceInfoSet
        {
            Itsi = device.DeviceItsi,
            Manufacturer = device.ManufacturerInformation,
            Model = device.ModelIdentification,
            Serial = device.SerialNumber,
            Version = device.DeviceVersion
        };


        return result;
    }

    /// <summary>
    /// Lookup failures throw here synchronously, before any task exists. The switch itself runs
    /// with CancellationToken.None, so callers cannot cancel it through this method.
    /// </summary>
    public Task SwitchGroup(int terminalId, OPERATION_MODE mode, string gssi)
    {
        TetraDevice device = RequireDevice(terminalId);
        return device.SwitchGroupAsync(mode, gssi, CancellationToken.None);
    }
}
