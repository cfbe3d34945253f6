/*
 * Holds an address plus location, short and long description text. Texts are kept as trimmed,
 * non-null strings. Two modification events are raised whenever a setter, Clear or ReplaceBy
 * actually changes a value. Derived classes decide which addresses are legal through
 * ValidateAddress, which the constructor calls before anything is stored. They may also extend
 * InternalSerializeData, which GetSerializedData wraps in a Begin/End pair. Serialized names and
 * keys switch to short numeric forms when the additional info asks for Numeric output.
 */
using System;

using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Utils;

namespace BosMon.Data.Descriptions
{
	public abstract class Description : IDescription
	{
		private string m_address;
		private string m_longDescr;
		private string m_shortDescr;
		private string m_location;

		/// <summary>
		/// Starts with an empty delegate, so RaiseOnModifiedEvent can invoke it without a null
		/// check even when nobody has subscribed through OnModified.
		/// </summary>
		private event EventHandler<EventArgs> m_modifiedEvent = delegate { };

		public Description(string address, string location, string shortDesc,
			string longDescr)
		{
			//
			// Check/store address!
			//
			ValidateAddress(address);
			// Reached only if ValidateAddress did not throw. Because that override runs inside the
			// base constructor, it executes before the derived constructor's body and cannot rely
			// on fields set there.
			m_address = address;

			//
			// Store description
			//
			m_location = GenNonNullTrimmedString(location);
			m_shortDescr = GenNonNullTrimmedString(shortDesc);
			m_longDescr = GenNonNullTrimmedString(longDescr);
		}

		protected string GenNonNullTrimmedString(string s)
		{
			// Null becomes "", anything else loses leading and trailing white space, e.g. "  Wache
			// 1 " becomes "Wache 1". This keeps every text field non-null, so IsEmpty and the
			// serializer can use Length directly.
			return (s == null) ? "" : s.Trim();
		}

		protected abstract void ValidateAddress(string address);

		protected void RaiseOnModifiedEvent()
		{
			m_modifiedEvent(this, EventArgs.Empty);
			ItemModified?.Invoke(this, new DescriptionItemModifiedEventArgs(this));
		}

		#region IDescription members

		public event EventHandler<DescriptionItemModifiedEventArgs> ItemModified;

		public event EventHandler<EventArgs> OnModified
		{
			add { m_modifiedEvent += value; }
			remove { m_modifiedEvent -= value; }
		}

		public virtual string Address
		{
			get { return m_address; }
		}

		public virtual string LongDescription
		{
			get { return m_longDescr; }
			set
			{
				String s = GenNonNullTrimmedString(value);
				// The comparison is made on the normalised value, so assigning "  x" while "x" is
				// stored raises no event.
				if (s != m_longDescr)
				{
					m_longDescr = s;
					RaiseOnModifiedEvent();
				}
			}
		}

		public virtual string ShortDescription
		{
			get { return m_shortDescr; }
			set
			{
				String s = GenNonNullTrimmedString(value);
				if (m_shortDescr != s)
				{
					m_shortDescr = s;
					RaiseOnModifiedEvent();
				}
			}
		}

		public virtual string Location
		{
			get { return m_location; }
			set
			{
				String s = GenNonNullTrimmedString(value);
				if (m_location != s)
				{
					m_location = s;
					RaiseOnModifiedEvent();
				}
			}
		}

		public virtual string GetFormattedAddress()
		{
			return m_address;
		}

		public virtual bool IsEmpty()
		{
			// The address is not considered, so a description that has only an address counts as
			// empty.
			return (m_location.Length == 0) &&
				(m_longDescr.Length == 0) && (m_shortDescr.Length == 0);
		}

		public virtual void Clear()
		{
			if (!IsEmpty())
			{
				m_location = m_longDescr = m_shortDescr = "";
				RaiseOnModifiedEvent();
			}
		}

		public virtual bool ReplaceBy(IDescription description)
		{
			if (description == null)
			{
				throw new BosMonArgumentNullException();
			}
			// Any IDescription that is not a Description is rejected with BosMonArgumentException
			// rather than copied.
			Description otherDescription = description as Description;
			if (otherDescription == null)
			{
				throw new BosMonArgumentException();
			}

			// All four fields are copied when they differ, including the address, which has no
			// setter. The events fire at most once for the whole replacement.
			bool changed = false;
			if (m_location != otherDescription.Location)
			{
				m_location = otherDescription.Location;
				changed = true;
			}
			if (m_longDescr != otherDescription.LongDescription)
			{
				m_longDescr = otherDescription.LongDescription;
				changed = true;
			}
			if (m_shortDescr != otherDescription.ShortDescription)
			{
				m_shortDescr = otherDescription.ShortDescription;
				changed = true;
			}
			if (m_address != otherDescription.Address)
			{
				m_address = otherDescription.Address;
				changed = true;
			}
			if (changed)
			{
				RaiseOnModifiedEvent();
			}
			return changed;
		}
		#endregion

		#region IBosMonSerializable members

		public virtual string GetSerializedObjectName(
			IBosMonSerializationAdditionalInfo additionalInfo)
		{
			bool numeric = additionalInfo != null && additionalInfo.Numeric;
			return numeric ? "20" : "description";
		}

		public override string ToString()
		{
			return m_address + "," + m_location + "," + 
				m_shortDescr + "," + m_longDescr;
		}

		public virtual void GetSerializedData(IBosMonSerializationWriter writer,
			IBosMonSerializationAdditionalInfo additionalInfo)
		{
			writer.Begin();
			this.InternalSerializeData(writer, additionalInfo);
			writer.End();
		}

		protected virtual void InternalSerializeData(IBosMonSerializationWriter writer,
			IBosMonSerializationAdditionalInfo additionalInfo)
		{
			bool numeric = additionalInfo != null && additionalInfo.Numeric;

			// Empty fields are left out of the output entirely; only non-empty ones get an entry,
			// under the short keys when Numeric is set.
			if (m_location.Length > 0)
			{
				writer.Write(numeric ? "2d" : "location",
					m_location);
			}
			if (m_shortDescr.Length > 0)
			{
				writer.Write(numeric ? "2e" : "short",
					m_shortDescr);
			}
			if (m_longDescr.Length > 0)
			{
				writer.Write(numeric ? "2f" : "long",
					m_longDescr);
			}
		}

		#endregion

		#region ITelegramExtension members

		public bool StoreInStorage
		{
			get { return false; }
		}

		public string ExtensionName
		{
			get { return "Description"; }
		}
		#endregion
	}
}
