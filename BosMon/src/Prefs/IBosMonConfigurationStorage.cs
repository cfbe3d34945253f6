/*
 * Hierarchical key/value settings store. Load and Save move its contents to and from its backing,
 * and named sections nest further storages of the same interface. Typed Read and Write overloads
 * cover string, bool, int and long, together with nullable and array forms. Each typed read has an
 * overload that takes a default value, and changes are announced through ConfigurationModified.
 */
using System;

using static System.Enum;

namespace BosMon.Prefs {
	public interface IBosMonConfigurationStorage : ICloneable {
		void Load();
		void Save();
		string Name { get; set; }
		IBosMonConfigurationStorage[] Sections { get; }
		event ConfigurationModifiedHandler ConfigurationModified;
		void ApplyTemplate(IBosMonConfigurationTemplate template);
		IBosMonConfigurationStorage GetSection(string name);
		bool TryGetSection(string name, out IBosMonConfigurationStorage section);
		bool SectionExists(string name);
		void RemoveSection(IBosMonConfigurationStorage section);
		void RemoveSection(string name);
		IBosMonConfigurationStorage AddSection(string name);
		void ClearSections();

		/// <summary>
		/// The System.Enum constraint admits only enum types as TEnum.
		/// </summary>
		TEnum ReadEnum<TEnum>(string key) where TEnum : Enum;
		/// <summary>
		/// The default is passed as an int, not as TEnum, so callers cast an enum member, e.g.
		/// (int)LogSeverity.Info, which is 7.
		/// </summary>
		TEnum ReadEnum<TEnum>(string key, int defaultValue) where TEnum : Enum;
		int ReadInteger(string key);
		/// <summary>
		/// A null result lets a caller tell a missing key apart from a stored value without calling
		/// ContainsKey first.
		/// </summary>
		int? ReadNullableInteger(string key);
		int[] ReadIntegerArray(string key);
		int ReadInteger(string key, int defaultVal);
		string ReadString(string key);
		string ReadString(string key, string defaultVal);
		long ReadLong(string key);
		long? ReadNullableLong(string key);
		long[] ReadLongArray(string key);
		long ReadLong(string key, long defaultVal);
		bool ReadBoolean(string key);
		bool[] ReadBooleanArray(string key);
		bool ReadBoolean(string key, bool defaultValue);

		void Write(string key, string value);
		void Write(string key, bool value);
		void Write(string key, bool[] values);
		void Write(string key, int value);
		/// <summary>
		/// These nullable writes pair with ReadNullableInteger and ReadNullableLong.
		/// </summary>
		void Write(string key, int? value);
		void Write(string key, int[] values);
		void Write(string key, long value);
		void Write(string key, long? value);
		void Write(string key, long[] values);

		/// <summary>
		/// <para>Checks whether the specified section exists.</para>
		/// <para>Notes: Instead of checking vor a boolean value, you may consider using <see cref="ReadNullableLong(string)"/>, <see cref="ReadNullableInteger(string)"/> or <see cref="ReadString(string)"/>.</para>
		/// </summary>
		bool ContainsKey(string key);
		void DeleteKey(string key);
		/// <summary>
		/// SuspendSave and ResumeSave are declared as a pair around save handling.
		/// </summary>
		void SuspendSave();
		void ResumeSave();
	}
}
