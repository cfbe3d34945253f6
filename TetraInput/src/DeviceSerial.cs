/*
 * Command processor that captures the radio's serial number from an AT reply and marks the command
 * processed; SerialNumber stays null until a reply arrives.
 */
using System.Runtime.CompilerServices;
using TetraInput.Models;


internal sealed class DeviceSerial : CommandProcessorBase, ISerialNumber, IATBase
{
	[SpecialName]
	public override string GetName()
	{
		return StringTable.GetString2(444650624);
	}

	public string SerialNumber
	{
		get
		{
			return this.serialNumber;
		}
	}

	private void SetSerialNumber(string value)
	{
		this.serialNumber = value;
	}

	[SpecialName]
	protected override string GetRequiredPrefix()
	{
		return StringTable.GetString2(444650655);
	}

	public override string GetVersion()
	{
		return StringTable.GetString2(444650728);
	}

	protected override OperationStatus ExecuteCommand(string response)
	{
		// The whole response string is stored unparsed as the serial number.
		this.SetSerialNumber(response);
		return this.MarkProcessed();
	}

	public override string ToString()
	{
		// Null and empty serial numbers get a fixed text instead of the prefixed value.
		if (string.IsNullOrEmpty(this.serialNumber))
		{
			return StringTable.GetString2(444650746);
		}
		return StringTable.GetString2(444650707) + this.serialNumber;
	}

	private string serialNumber;
}
