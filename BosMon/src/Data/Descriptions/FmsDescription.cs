/*
 * Groups up to six optional FMS sub-descriptions and presents them as one IDescription and
 * telegram extension. The text properties and IsEmpty are taken only from the FmsFzgDescription
 * part. Serialization writes each part that is set and not empty as its own child element.
 * OnModified and ItemModified hand subscriptions to whichever parts are assigned at the moment of
 * subscribing, so parts must be assigned through the properties before handlers are added. The
 * nested short-description extension is a narrower view that writes only the Fzg and Status parts.
 */
using System;

using BosMon.Exceptions;
using BosMon.Data.Telegrams;
using BosMon.Data.Serialization;

namespace BosMon.Data.Descriptions
{
	public sealed class FmsDescription : IDescription
	{
		#region Sub-Classes
		/// <summary>
		/// Second extension over the same parent that writes only the Fzg and Status parts, under
		/// the same element name the parent uses.
		/// </summary>
		private class XmlShortDescription : ITelegramExtension
		{
			/// <summary>
			/// Back-reference whose parts are read on every call, so parts assigned to the parent
			/// after construction are seen here.
			/// </summary>
			private FmsDescription m_parent;

			public XmlShortDescription(FmsDescription parent)
			{
				m_parent = parent;
			}

			public string ExtensionName
			{
				get { return "ShortDescription"; }
			}

			public bool StoreInStorage
			{
				get { return false; }
			}

			/// <summary>
			/// Null or empty parts are skipped; if neither part qualifies, the writer still gets a
			/// Begin followed directly by End.
			/// </summary>
			public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
			{
				writer.Begin();
				if (m_parent.FmsFzgDescription != null &&
					!m_parent.FmsFzgDescription.IsEmpty())
				{
					writer.Write(m_parent.FmsFzgDescription.GetSerializedObjectName(additionalInfo), m_parent.FmsFzgDescription, additionalInfo);
				}
				if (m_parent.FmsStatusDescription != null &&
					!m_parent.FmsStatusDescription.IsEmpty())
				{
					writer.Write(m_parent.FmsStatusDescription.GetSerializedObjectName(additionalInfo), m_parent.FmsStatusDescription, additionalInfo);
				}
				writer.End();
			}

			public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
			{
				// The numeric name is used only when additionalInfo is non-null and Numeric is
				// set; a null additionalInfo gives "description".
				bool numeric = additionalInfo != null && additionalInfo.Numeric;
				return numeric ? "20" : "description";
			}
		}
		#endregion

		/// <summary>
		/// Each part may be null, and every member below checks for null before touching one.
		/// </summary>
		private FmsBosDescription m_fmsBosDescription;
		private FmsFzgDescription m_fmsFzgDescription;
		private FmsLkzDescription m_fmsLkzDescription;
		private FmsOkzDescription m_fmsOkzDescription;
		private FmsStatusDescription m_fmsStatusDescription;
		private FmsDirectionDescription m_fmsDirectionDescription;

		/// <summary>
		/// The empty default delegate keeps the invocation list from ever being empty, so raising
		/// needs no null check and a list length of 1 means no outside subscriber.
		/// </summary>
		private event EventHandler<EventArgs> m_modifiedEvent = delegate { };

		/// <summary>
		/// Created once in the constructor with this instance as parent.
		/// </summary>
		public readonly ITelegramExtension ExtensionShortDescription;

		public FmsDescription()
		{
			ExtensionShortDescription = new XmlShortDescription(this);
		}

		public event EventHandler<EventArgs> OnModified
		{
			// Only the first outside handler hooks OnDescriptionModified into the parts; later
			// handlers just join the list. For example, with only the Fzg and Status parts set,
			// two subscriptions cause two hooks in total, made on the first.
			add
			{
				lock (m_modifiedEvent)
				{
					// Only the empty default handler is present
					if (m_modifiedEvent.GetInvocationList().Length == 1)
					{
						// Register
						if (m_fmsBosDescription != null) m_fmsBosDescription.OnModified += OnDescriptionModified;
						if (m_fmsFzgDescription != null) m_fmsFzgDescription.OnModified += OnDescriptionModified;
						if (m_fmsLkzDescription != null) m_fmsLkzDescription.OnModified += OnDescriptionModified;
						if (m_fmsOkzDescription != null) m_fmsOkzDescription.OnModified += OnDescriptionModified;
						if (m_fmsStatusDescription != null) m_fmsStatusDescription.OnModified += OnDescriptionModified;
						if (m_fmsDirectionDescription != null) m_fmsDirectionDescription.OnModified += OnDescriptionModified;
					}
					m_modifiedEvent += value;
				}
			}
			// Removing the last outside handler unhooks the parts again; removing a handler that
			// was never added leaves the count, and the part hooks, as they were.
			remove
			{
				lock (m_modifiedEvent)
				{
					m_modifiedEvent -= value;
					// Only the empty default handler is left
					if (m_modifiedEvent.GetInvocationList().Length == 1)
					{
						// Unregister
						if (m_fmsBosDescription != null) m_fmsBosDescription.OnModified -= OnDescriptionModified;
						if (m_fmsFzgDescription != null) m_fmsFzgDescription.OnModified -= OnDescriptionModified;
						if (m_fmsLkzDescription != null) m_fmsLkzDescription.OnModified -= OnDescriptionModified;
						if (m_fmsOkzDescription != null) m_fmsOkzDescription.OnModified -= OnDescriptionModified;
						if (m_fmsStatusDescription != null) m_fmsStatusDescription.OnModified -= OnDescriptionModified;
						if (m_fmsDirectionDescription != null) m_fmsDirectionDescription.OnModified -= OnDescriptionModified;
					}
				}
			}
		}

		/// <summary>
		/// Handlers go straight to the parts set at the time, like OnModified with the part as
		/// sender.
		/// </summary>
		public event EventHandler<DescriptionItemModifiedEventArgs> ItemModified
		{
			// Each call subscribes the handler directly on every non-null part, so a part assigned
			// afterwards never receives it.
			add
			{
				if (m_fmsBosDescription != null) m_fmsBosDescription.ItemModified += value;
				if (m_fmsFzgDescription != null) m_fmsFzgDescription.ItemModified += value;
				if (m_fmsLkzDescription != null) m_fmsLkzDescription.ItemModified += value;
				if (m_fmsOkzDescription != null) m_fmsOkzDescription.ItemModified += value;
				if (m_fmsStatusDescription != null) m_fmsStatusDescription.ItemModified += value;
				if (m_fmsDirectionDescription != null) m_fmsDirectionDescription.ItemModified += value;
			}
			remove
			{
				if (m_fmsBosDescription != null) m_fmsBosDescription.ItemModified -= value;
				if (m_fmsFzgDescription != null) m_fmsFzgDescription.ItemModified -= value;
				if (m_fmsLkzDescription != null) m_fmsLkzDescription.ItemModified -= value;
				if (m_fmsOkzDescription != null) m_fmsOkzDescription.ItemModified -= value;
				if (m_fmsStatusDescription != null) m_fmsStatusDescription.ItemModified -= value;
				if (m_fmsDirectionDescription != null) m_fmsDirectionDescription.ItemModified -= value;
			}
		}

		/// <summary>
		/// Forwards the part as sender unchanged, so subscribers see which part changed, not this
		/// object.
		/// </summary>
		private void OnDescriptionModified(object sender, EventArgs e)
		{
			m_modifiedEvent(sender, e);
		}

		/// <summary>
		/// Setters only store the reference; no event handlers are moved from an old part to a new
		/// one.
		/// </summary>
		public FmsBosDescription FmsBosDescription
		{
			get { return m_fmsBosDescription; }
			set { m_fmsBosDescription = value; }
		}

		public FmsFzgDescription FmsFzgDescription
		{
			get { return m_fmsFzgDescription; }
			set { m_fmsFzgDescription = value; }
		}

		public FmsLkzDescription FmsLkzDescription
		{
			get { return m_fmsLkzDescription; }
			set { m_fmsLkzDescription = value; }
		}

		public FmsOkzDescription FmsOkzDescription
		{
			get { return m_fmsOkzDescription; }
			set { m_fmsOkzDescription = value; }
		}

		public FmsStatusDescription FmsStatusDescription
		{
			get { return m_fmsStatusDescription; }
			set { m_fmsStatusDescription = value; }
		}

		public FmsDirectionDescription FmsDirectionDescription
		{
			get { return m_fmsDirectionDescription; }
			set { m_fmsDirectionDescription = value; }
		}

		#region IDescription members

		public string GetFormattedAddress()
		{
			throw new BosMonInternalException("The method or operation is not implemented.");
		}

		/// <summary>
		/// Test, if this is an empty description
		/// </summary>
		/// <returns><c>true</c> iff the description is empty</returns>
		public bool IsEmpty()
		{
			// Emptiness depends on the Fzg part alone: a missing Fzg part counts as empty even
			// when other parts are set.
			return m_fmsFzgDescription == null ? true : m_fmsFzgDescription.IsEmpty();
		}

		public string LongDescription
		{
			get
			{
				// Reads through to the Fzg part, giving "" when none is assigned; the same holds
				// for ShortDescription and Location.
				return m_fmsFzgDescription != null ? m_fmsFzgDescription.LongDescription : "";
			}
			set
			{
			}
		}

		public string ShortDescription
		{
			get
			{
				return m_fmsFzgDescription != null ? m_fmsFzgDescription.ShortDescription : "";
			}
			set
			{
			}
		}

		public string Location
		{
			get
			{
				return m_fmsFzgDescription != null ? m_fmsFzgDescription.Location : "";
			}
			set
			{
			}
		}

		public string Address
		{
			get
			{
				throw new BosMonInternalException("The method or operation is not implemented.");
			}
		}

		public void Clear()
		{
			throw new BosMonInternalException("The method or operation is not implemented.");
		}

		public bool ReplaceBy(IDescription description)
		{
			throw new BosMonInternalException("The method or operation is not implemented.");
		}
		#endregion

		#region IBosMonSerializable Members

		/// <summary>
		/// Get the (xml) element name for this object.
		/// </summary>
		/// <param name="additionalInfo">Additional info. May be <c>null</c>.</param>
		/// <returns>The name for the serialized object xml element.</returns>
		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			bool numeric = additionalInfo != null && additionalInfo.Numeric;
			return numeric ? "20" : "description";
		}

		/// <summary>
		/// Get the serialized (xml) data for this object.
		/// </summary>
		/// <param name="writer">Data/object to write to.</param>
		/// <param name="additionalInfo">Additional info. May be <c>null</c>.</param>
		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			// Parts are written in the fixed order Bos, Lkz, Okz, Direction, Fzg, Status, which
			// differs from the order of the properties; each child uses its own element name for
			// the same additionalInfo.
			writer.Begin();

			if (m_fmsBosDescription != null && !m_fmsBosDescription.IsEmpty())
			{
				writer.Write(m_fmsBosDescription.GetSerializedObjectName(additionalInfo), m_fmsBosDescription, additionalInfo);
			}

			if (m_fmsLkzDescription != null && !m_fmsLkzDescription.IsEmpty())
			{
				writer.Write(m_fmsLkzDescription.GetSerializedObjectName(additionalInfo), m_fmsLkzDescription, additionalInfo);
			}

			if (m_fmsOkzDescription != null && !m_fmsOkzDescription.IsEmpty())
			{
				writer.Write(m_fmsOkzDescription.GetSerializedObjectName(additionalInfo), m_fmsOkzDescription, additionalInfo);
			}

			if (m_fmsDirectionDescription != null && !m_fmsDirectionDescription.IsEmpty())
			{
				writer.Write(m_fmsDirectionDescription.GetSerializedObjectName(additionalInfo), m_fmsDirectionDescription, additionalInfo);
			}
			if (m_fmsFzgDescription != null && !m_fmsFzgDescription.IsEmpty())
			{
				writer.Write(m_fmsFzgDescription.GetSerializedObjectName(additionalInfo), m_fmsFzgDescription, additionalInfo);
			}
			if (m_fmsStatusDescription != null && !m_fmsStatusDescription.IsEmpty())
			{
				writer.Write(m_fmsStatusDescription.GetSerializedObjectName(additionalInfo), m_fmsStatusDescription, additionalInfo);
			}

			writer.End();
		}

		#endregion

		#region ITelegramExtension members

		/// <summary>
		/// Both this extension and the nested one report false here.
		/// </summary>
		public bool StoreInStorage
		{
			get { return false; }
		}

		public string ExtensionName
		{
			// "Description" tells this full extension apart from the nested "ShortDescription"
			// one, while both use the same serialized element name.
			get { return "Description"; }
		}
		#endregion
	}
}
