using System;

namespace BosMon.Prefs
{
	public static class ConfigurationStorageExtensions
	{
		/// <summary>
		/// <see cref="IBosMonConfigurationStorage.ReadEnum{TEnum}(string, int)"/> with the default given as the enum value.
		/// </summary>
		public static TEnum ReadEnum<TEnum>(this IBosMonConfigurationStorage storage, string key, TEnum defaultValue) where TEnum : Enum
		{
			return storage.ReadEnum<TEnum>(key, Convert.ToInt32(defaultValue));
		}
	}
}
