/// <summary>Attribute and object names of the mobile event serialization; their values are not in the repository: each stands for its own name.</summary>
internal static class SerializationConstants
{
	public const string AttributeNumericDescription = nameof(AttributeNumericDescription);
	public const string AttributeNumericFlags = nameof(AttributeNumericFlags);
	public const string AttributeNumericId = nameof(AttributeNumericId);
	public const string AttributeNumericResponse = nameof(AttributeNumericResponse);
	public const string AttributeNumericRingtone = nameof(AttributeNumericRingtone);
	public const string AttributeNumericSpeechText = nameof(AttributeNumericSpeechText);
	public const string LongObjectNameTelegramMobileEvent = nameof(LongObjectNameTelegramMobileEvent);
	public const string ObjectNameTelegramMobileEvent = nameof(ObjectNameTelegramMobileEvent);
}
