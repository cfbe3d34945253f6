using System.Collections;
using System.Collections.Generic;
using BosMon.Collections;
using BosMon.Data.Serialization;

namespace BosMon.UserManagement
{
	/// <summary>
	/// An account's named storage containers (kept by the program with the account).
	/// </summary>
	public class UserStorageCollection : Dictionary<string, IUserStorageContainer>, IUserStorageCollection
	{
		public IUserStorageContainer GetOrCreate(string name)
		{
			lock (this)
			{
				if (!TryGetValue(name, out IUserStorageContainer container))
					this[name] = container = new UserStorageContainer();
				return container;
			}
		}
	}

	/// <summary>
	/// Flat key/value pairs (texts, numbers, flags); each change counts up the revision and raises ItemModifiedEvent.
	/// </summary>
	public class UserStorageContainer : IUserStorageContainer
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public int Revision { get; private set; }

		public event ItemModifiedEventHandler<IUserStorageContainer> ItemModifiedEvent;

		public object this[string key]
		{
			get { lock (values) return values.TryGetValue(key, out object value) ? value : null; }
			set { Import(new[] { new KeyValuePair<string, object>(key, value) }); }
		}

		public bool TryGetValue<T>(string key, out T value)
		{
			lock (values)
			{
				bool found = values.TryGetValue(key, out object stored) && stored is T;
				value = found ? (T)stored : default(T);
				return found;
			}
		}

		/// <summary>The pairs replace the whole content.</summary>
		public void Set(IEnumerable<KeyValuePair<string, object>> keyValuePairs)
		{
			lock (values)
				values.Clear();
			Import(keyValuePairs);
		}

		/// <summary>The pairs are added to the content (a key given again takes the new value).</summary>
		public void Import(IEnumerable<KeyValuePair<string, object>> keyValuePairs)
		{
			lock (values)
			{
				foreach (KeyValuePair<string, object> pair in keyValuePairs)
					values[pair.Key] = pair.Value;
				Revision++;
			}
			ItemModifiedEvent?.Invoke(this, new ItemModifiedEventArgs<IUserStorageContainer>(this));
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			lock (values)
				return new List<KeyValuePair<string, object>>(values).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			writer.Begin();
			foreach (KeyValuePair<string, object> pair in this)
			{
				switch (pair.Value)
				{
					case bool b: writer.Write(pair.Key, b); break;
					case int i: writer.Write(pair.Key, i); break;
					case long l: writer.Write(pair.Key, l); break;
					case double d: writer.Write(pair.Key, d); break;
					default: writer.Write(pair.Key, System.Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture)); break;
				}
			}
			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo) => "Storage";
	}
}
