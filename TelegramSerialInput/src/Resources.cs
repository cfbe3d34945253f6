using System.Drawing;

// The part's resource texts and images are not in the source: each hidden text stands in as
// "S" + its id, each named text as its own name, the image as a blank bitmap.
internal static class StringTable
{
	public static string Get(int id) => "S" + id;
	public static string GetString(int id) => "S" + id;
	public static string atm(int id) => "S" + id;
}

internal static class IconLoader
{
	public static Image djs() => new Bitmap(16, 16);
}

internal static class Strings
{
	public static string ArgumentIsNull => nameof(ArgumentIsNull);
	public static string ExtensionInfo => nameof(ExtensionInfo);
	public static string LabelMessageTag => nameof(LabelMessageTag);
	public static string SettingsComPort => nameof(SettingsComPort);
	public static string SettingsStopBits => nameof(SettingsStopBits);
	public static string TelegramInputProviderCategory => nameof(TelegramInputProviderCategory);
	public static string TelegramSerialInputProviderName => nameof(TelegramSerialInputProviderName);
	public static string ReceiverInputProviderName => nameof(ReceiverInputProviderName);
	public static string SerialInputProviderName => nameof(SerialInputProviderName);
	public static string OutputInputProviderName => nameof(OutputInputProviderName);
}

// The extension's names and tags (TelegramExtension): named texts of the part, each its own name.
internal static class Constants
{
	public static string ExtensionName => "Extension"; // the name the receiver sources look the extension up by
	public static string ExtensionNameJson => nameof(ExtensionNameJson);
	public static string HeaderTypeTag => nameof(HeaderTypeTag);
	public static string HeaderTypeTagJson => nameof(HeaderTypeTagJson);
	public static string ComPortNumberTag => nameof(ComPortNumberTag);
	public static string ComPortNumberTagJson => nameof(ComPortNumberTagJson);
	public static string StopBitTag => nameof(StopBitTag);
	public static string StopBitTagJson => nameof(StopBitTagJson);
}

// The files name these core namespaces in usings, but use no type from them; declared here so the usings resolve.
namespace BosMon.AppConfig { }
namespace BosMon.Config { }

// Written from their callers: the log's source name, the TCP decoder's processor name and the line trailer of the
// receivers' protocol (each line ends with LF; the receiver control compares its replies with their CR).
internal static class ApplicationData
{
	public static string ApplicationID => nameof(TelegramSerialInput);
}

internal static class Namespace
{
	public static string SerialAdc => nameof(SerialAdc);
}

internal static class BosMonProtocol
{
	public static class DemodulatedTelegram
	{
		public const string Trailer = "\n";
	}
}

/// <summary>The serial port check before a COM port is opened (written from its caller): the name must be a COM port's.</summary>
internal static class PortAccess
{
	public static void ValidatePortName(string portName)
	{
		if (!PortConnectionBase.IsValidPortName(portName))
			throw new BosMon.Exceptions.BosMonArgumentException(portName);
	}
}

/// <summary>The check of a number typed into the alarm list (written from its caller): it must not be negative.</summary>
internal static class TraceLogger
{
	public static void ValidateValue(int value)
	{
		if (value < 0)
			throw new System.ArgumentOutOfRangeException(nameof(value));
	}
}
