// Stand-in for the host program (the original is missing): settings store over one XML file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using BosMon.Prefs;

namespace StandInHost {
	/// <summary>
	/// A section of the settings file: &lt;section name=".."&gt; holding &lt;value key=".."&gt;text&lt;/value&gt; and sub-sections.
	/// Writes save the whole file unless saving is suspended.
	/// </summary>
	public class XmlConfigurationStorage : IBosMonConfigurationStorage {
		private readonly string m_fileName;
		private XmlElement m_element;
		private int m_suspend;
		private bool m_dirty;

		public event ConfigurationModifiedHandler ConfigurationModified;

		/// <summary>Opens the file, or starts an empty one when there is none yet.</summary>
		public XmlConfigurationStorage(string fileName) {
			m_fileName = fileName;
			Load();
		}

		private XmlConfigurationStorage(string fileName, XmlElement element) {
			m_fileName = fileName;
			m_element = element;
		}

		public void Load() {
			XmlDocument doc = new XmlDocument();
			if (File.Exists(m_fileName)) {
				doc.Load(m_fileName);
			} else {
				doc.AppendChild(doc.CreateElement("section"));
			}
			m_element = doc.DocumentElement;
		}

		public void Save() {
			m_dirty = false;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_fileName)));
			m_element.OwnerDocument.Save(m_fileName);
		}

		public void SuspendSave() { m_suspend++; }

		public void ResumeSave() {
			if (m_suspend > 0 && --m_suspend == 0 && m_dirty) {
				Save();
			}
		}

		private void Modified() {
			m_dirty = true;
			if (m_suspend == 0 && IsAttached()) {
				Save();
			}
			ConfigurationModified?.Invoke(this, EventArgs.Empty);
		}

		private bool IsAttached() {
			XmlNode n = m_element;
			while (n.ParentNode is XmlElement) {
				n = n.ParentNode;
			}
			return n == m_element.OwnerDocument.DocumentElement;
		}

		public string Name {
			get { return m_element.GetAttribute("name"); }
			set { m_element.SetAttribute("name", value); Modified(); }
		}

		public object Clone() {
			return new XmlConfigurationStorage(m_fileName, (XmlElement)m_element.CloneNode(true));
		}

		private IEnumerable<XmlElement> SectionElements() {
			return m_element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "section");
		}

		public IBosMonConfigurationStorage[] Sections {
			get { return SectionElements().Select(e => (IBosMonConfigurationStorage)new XmlConfigurationStorage(m_fileName, e)).ToArray(); }
		}

		public IBosMonConfigurationStorage GetSection(string name) {
			IBosMonConfigurationStorage s;
			return TryGetSection(name, out s) ? s : AddSection(name);
		}

		public bool TryGetSection(string name, out IBosMonConfigurationStorage section) {
			XmlElement e = SectionElements().FirstOrDefault(x => x.GetAttribute("name") == name);
			section = e == null ? null : new XmlConfigurationStorage(m_fileName, e);
			return section != null;
		}

		public bool SectionExists(string name) {
			return SectionElements().Any(x => x.GetAttribute("name") == name);
		}

		public IBosMonConfigurationStorage AddSection(string name) {
			XmlElement e = m_element.OwnerDocument.CreateElement("section");
			e.SetAttribute("name", name);
			m_element.AppendChild(e);
			Modified();
			return new XmlConfigurationStorage(m_fileName, e);
		}

		public void RemoveSection(IBosMonConfigurationStorage section) {
			XmlConfigurationStorage s = section as XmlConfigurationStorage;
			if (s != null && s.m_element.ParentNode == m_element) {
				m_element.RemoveChild(s.m_element);
				Modified();
			}
		}

		public void RemoveSection(string name) {
			foreach (XmlElement e in SectionElements().Where(x => x.GetAttribute("name") == name).ToList()) {
				m_element.RemoveChild(e);
			}
			Modified();
		}

		public void ClearSections() {
			foreach (XmlElement e in SectionElements().ToList()) {
				m_element.RemoveChild(e);
			}
			Modified();
		}

		/// <summary>Writes each template value whose key (or section) is not there yet.</summary>
		public void ApplyTemplate(IBosMonConfigurationTemplate template) {
			SuspendSave();
			foreach (TKeyVal<bool> kv in template.BoolVariables ?? new TKeyVal<bool>[0]) { if (!ContainsKey(kv.Key)) Write(kv.Key, kv.Val); }
			foreach (TKeyVal<int> kv in template.IntVariables ?? new TKeyVal<int>[0]) { if (!ContainsKey(kv.Key)) Write(kv.Key, kv.Val); }
			foreach (TKeyVal<long> kv in template.LongVariables ?? new TKeyVal<long>[0]) { if (!ContainsKey(kv.Key)) Write(kv.Key, kv.Val); }
			foreach (TKeyVal<string> kv in template.StringVariables ?? new TKeyVal<string>[0]) { if (!ContainsKey(kv.Key)) Write(kv.Key, kv.Val); }
			foreach (TKeyVal<bool> kv in template.Sections ?? new TKeyVal<bool>[0]) { if (!SectionExists(kv.Key)) AddSection(kv.Key); }
			ResumeSave();
		}

		private XmlElement Value(string key) {
			return m_element.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.Name == "value" && e.GetAttribute("key") == key);
		}

		public bool ContainsKey(string key) { return Value(key) != null; }

		public void DeleteKey(string key) {
			XmlElement e = Value(key);
			if (e != null) {
				m_element.RemoveChild(e);
				Modified();
			}
		}

		public string ReadString(string key) {
			XmlElement e = Value(key);
			return e == null ? null : e.InnerText;
		}

		public string ReadString(string key, string defaultVal) { return ReadString(key) ?? defaultVal; }

		private T[] ReadArray<T>(string key, Func<string, T> parse) {
			string s = ReadString(key);
			return string.IsNullOrEmpty(s) ? new T[0] : s.Split(',').Select(parse).ToArray();
		}

		public int ReadInteger(string key) { return ReadInteger(key, 0); }
		public int ReadInteger(string key, int defaultVal) { return ReadNullableInteger(key) ?? defaultVal; }
		public int? ReadNullableInteger(string key) { int v; return int.TryParse(ReadString(key), out v) ? v : (int?)null; }
		public int[] ReadIntegerArray(string key) { return ReadArray(key, int.Parse); }
		public long ReadLong(string key) { return ReadLong(key, 0); }
		public long ReadLong(string key, long defaultVal) { return ReadNullableLong(key) ?? defaultVal; }
		public long? ReadNullableLong(string key) { long v; return long.TryParse(ReadString(key), out v) ? v : (long?)null; }
		public long[] ReadLongArray(string key) { return ReadArray(key, long.Parse); }
		public bool ReadBoolean(string key) { return ReadBoolean(key, false); }
		public bool ReadBoolean(string key, bool defaultVal) { bool v; return bool.TryParse(ReadString(key), out v) ? v : defaultVal; }
		public bool[] ReadBooleanArray(string key) { return ReadArray(key, bool.Parse); }

		public TEnum ReadEnum<TEnum>(string key) where TEnum : Enum { return ReadEnum<TEnum>(key, 0); }

		public TEnum ReadEnum<TEnum>(string key, int defaultValue) where TEnum : Enum {
			string s = ReadString(key);
			return s == null ? (TEnum)Enum.ToObject(typeof(TEnum), defaultValue) : (TEnum)Enum.Parse(typeof(TEnum), s);
		}

		public void Write(string key, string value) {
			XmlElement e = Value(key);
			if (e == null) {
				e = m_element.OwnerDocument.CreateElement("value");
				e.SetAttribute("key", key);
				m_element.AppendChild(e);
			}
			e.InnerText = value ?? string.Empty;
			Modified();
		}

		public void Write(string key, bool value) { Write(key, value.ToString()); }
		public void Write(string key, int value) { Write(key, value.ToString()); }
		public void Write(string key, long value) { Write(key, value.ToString()); }
		public void Write(string key, int? value) { if (value.HasValue) Write(key, value.Value); else DeleteKey(key); }
		public void Write(string key, long? value) { if (value.HasValue) Write(key, value.Value); else DeleteKey(key); }
		public void Write(string key, bool[] values) { Write(key, string.Join(",", values)); }
		public void Write(string key, int[] values) { Write(key, string.Join(",", values)); }
		public void Write(string key, long[] values) { Write(key, string.Join(",", values)); }
	}
}
