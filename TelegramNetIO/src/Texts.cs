/// <summary>
/// Log and message texts of the part by name. The texts are not in the repository: each returns its own name.
/// </summary>
internal static class LogTexts
{
	public static string Channels => nameof(Channels);
	public static string InChannelThreadException => nameof(InChannelThreadException);
	public static string OutChannelThread => nameof(OutChannelThread);
	public static string ThreadException => nameof(ThreadException);
}

/// <summary>
/// Messages of the part by name (the texts are not in the repository: each returns its own name).
/// </summary>
internal static class Messages
{
	public static string AccessDenied => nameof(AccessDenied);
	public static string Commands_DeviceSettings_Store0 => nameof(Commands_DeviceSettings_Store0);
	public static string ConnectionAbortedByUser => nameof(ConnectionAbortedByUser);
	public static string Info_AlarmDeviceCommunication3 => nameof(Info_AlarmDeviceCommunication3);
	public static string Info_AlarmDeviceCommunication4 => nameof(Info_AlarmDeviceCommunication4);
	public static string Info_AlarmDeviceCommunicationInitiated => nameof(Info_AlarmDeviceCommunicationInitiated);
	public static string Sys_StartThread => nameof(Sys_StartThread);
}

/// <summary>Console command names of the part by name (each returns its own name).</summary>
internal static class Commands
{
	public static string Commands_DeviceSettings => nameof(Commands_DeviceSettings);
}
