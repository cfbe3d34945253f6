/*
 * Describes a TETRA subscriber number: an 8-character address checked by Converter.IsNumber, an
 * OPTA text trimmed and capped at 24 characters, plus the location and parent vehicle held by the
 * base class. Changing the OPTA through the property raises ItemModified, while Clear and Replace
 * only report through their return value whether anything changed. Serialization writes the OPTA
 * only when it is non-empty and then nests the parent vehicle. A nested helper exposes the entry
 * as a "ShortDescription" telegram extension that is not stored and forwards all serialization
 * back to the entry.
 */
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Utils;

namespace BosMon.Data.Descriptions
{
	/// <summary>
	/// Describes a TETRA subscriber number (ISSI) with its OPTA text, location and parent vehicle.
	/// </summary>
	public class TetraIssiDescription : DescriptionWithLocationAndParent<TetraIssiDescription, VehicleDescription>
	{
		/// <summary>
		/// Created in the constructor only after the OPTA check passes, and it reads this entry
		/// when serializing, so later edits show through it.
		/// </summary>
		public readonly ITelegramExtension ExtensionShortDescription;

		private string m_opta;

		public const int ADDRESS_LEN = 8;
		public const int OPTA_LEN = 24;

		public TetraIssiDescription(string address)
			: this(address, null, null, null, null)
		{
		}

		public TetraIssiDescription(string address, string opta, string location, string shortDescription, string longDescription)
			: base(address, location, shortDescription, longDescription, null)
		{
			// OPTA is trimmed and null becomes empty before the length check, so trailing blanks
			// do not count towards the limit.
			m_opta = GenNonNullTrimmedString(opta);
			// A 30-character OPTA, for example, throws here, so no instance is ever built holding
			// an invalid OPTA.
			if (!IsOptaValid(m_opta))
				throw new BosMonArgumentException(nameof(opta));

			ExtensionShortDescription = new ShortDescriptionExtension(this);
		}

		public virtual string Opta
		{
			get { return m_opta; }
			set
			{
				var valueAdjusted = GenNonNullTrimmedString(value);
				// Validation runs before the comparison: an over-long value throws and keeps the
				// old OPTA with no event, while "ABC  " trims to "ABC" and, if that is already
				// stored, raises no event.
				if (!IsOptaValid(valueAdjusted))
					throw new BosMonArgumentException();

				if (valueAdjusted != m_opta)
				{
					m_opta = valueAdjusted;
					OnItemModified();
				}
			}
		}

		public override bool IsEmpty()
		{
			// An entry counts as empty only when the OPTA is "" and the base fields are empty as
			// well.
			return m_opta.Length == 0 &&
					base.IsEmpty();
		}

		protected override void InternalSerializeData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo? additionalInfo)
		{
			base.InternalSerializeData(writer, additionalInfo);

			// An empty OPTA writes no "opta" field at all.
			if (m_opta.Length > 0)
				writer.Write("opta", m_opta);

			// The parent vehicle is written nested inside this entry under the parent's own object
			// name.
			if (Parent != null)
			{
				writer.Write(
					Parent.GetSerializedObjectName(additionalInfo),
					Parent,
					additionalInfo);
			}
		}

		protected override bool InternalClear()
		{
			const bool HAS_CHANGED = true;

			bool modified = base.InternalClear();
			// No event is raised here; the returned flag tells the caller that the OPTA changed.
			if (m_opta.Length > 0)
			{
				modified |= HAS_CHANGED; m_opta = "";
			}

			return modified;
		}

		protected override void ValidateAddress(string address)
		{
			if (address == null)
				throw new BosMonArgumentNullException(nameof(address));

			if (!IsAddressValid(address))
				throw new BosMonFormatException("Ungültige ISSI „" + address + "“: erwartet 8 Ziffern.");
		}

		protected override bool InternalReplaceBy(TetraIssiDescription d)
		{
			const bool HAS_CHANGED = true;

			bool modified = base.InternalReplaceBy(d);
			// The source's OPTA is copied without a new check, because its constructor or setter
			// already trimmed and validated it.
			if (m_opta != d.m_opta)
			{
				m_opta = d.m_opta;
				modified |= HAS_CHANGED;
			}

			return modified;
		}

		public static bool IsOptaValid(string opta)
		{
			// At most 24 characters; an empty OPTA is allowed.
			if (opta == null || opta.Length > TetraIssiDescription.OPTA_LEN)
				return false;

			return true;
		}

		public static bool IsAddressValid(string address)
		{
			// Requires exactly 8 characters that Converter.IsNumber accepts.
			if (address == null || address.Length != ADDRESS_LEN)
				return false;

			return Converter.IsNumber(address);
		}

		private class ShortDescriptionExtension : ITelegramExtension
		{
			private TetraIssiDescription m_parent;

			public ShortDescriptionExtension(TetraIssiDescription parent)
			{
				m_parent = parent;
			}

			public string ExtensionName { get { return "ShortDescription"; } }

			public bool StoreInStorage { get { return false; } }

			/// <summary>
			/// Output is exactly the entry's own serialized data under its own object name.
			/// </summary>
			public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo? additionalInfo) => m_parent.GetSerializedData(writer, additionalInfo);

			public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo? additionalInfo) => m_parent.GetSerializedObjectName(additionalInfo);
		}
	}
}
