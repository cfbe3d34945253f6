/*
 * Describes a TETRA group address of exactly eight digits together with its mode. A mode change
 * calls OnItemModified only when the value really changes, replacement copies the mode, and
 * serialization adds the mode as an integer after the base data. ExtensionShortDescription exposes
 * the same description as an ITelegramExtension whose serialized name and data both come from this
 * object.
 */
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Utils;

namespace BosMon.Data.Descriptions
{
	public class TetraGssiDescription : Description<TetraGssiDescription>
	{
		/// <summary>
		/// GROUP and COMMUNICATION_GROUP equal TMO and CONVERSATION_GROUP equals DMO, so they
		/// serialize as 1 and 0; PIN serializes as 3.
		/// </summary>
		public enum MODE
		{
			DMO,
			TMO,
			Unknown,
			PIN,
			GROUP = TMO, COMMUNICATION_GROUP = TMO, CONVERSATION_GROUP = DMO
		}

		public const int ADDRESS_LEN = 8;

		public readonly ITelegramExtension ExtensionShortDescription;

		private MODE m_mode;

		public TetraGssiDescription(string address, MODE mode, string shortDescription, string longDescription)
			: base(address, shortDescription, longDescription)
		{
			m_mode = mode;

			ExtensionShortDescription = new ShortDescriptionExtension(this);
		}

		public TetraGssiDescription(string address, MODE mode)
			: this(address, mode, null, null)
		{
			m_mode = mode;
		}

		public MODE Mode
		{
			get { return m_mode; }
			set
			{
				if (m_mode != value)
				{
					m_mode = value;
					OnItemModified();
				}
			}
		}

		protected override void ValidateAddress(string address)
		{
			if (address == null)
				throw new BosMonArgumentNullException(nameof(address));

			if (!IsAddressValid(address))
				throw new BosMonFormatException("Ungültige GSSI „" + address + "“: erwartet 8 Ziffern.");
		}

		/// <summary>
		/// Requires exactly ADDRESS_LEN characters that Converter.IsNumber accepts; "1234567" is
		/// rejected on length alone.
		/// </summary>
		public static bool IsAddressValid(string address)
		{
			if (address == null || address.Length != ADDRESS_LEN)
				return false;

			return Converter.IsNumber(address);
		}

		public static string GetFormattedAddress(string address)
		{
			return address;
		}

		protected override bool InternalReplaceBy(TetraGssiDescription description)
		{
			var modified = base.InternalReplaceBy(description);
			if (m_mode != description.m_mode)
			{
				m_mode = description.m_mode;
				modified = true;
			}

			return modified;
		}

		protected override void InternalSerializeData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo? additionalInfo)
		{
			base.InternalSerializeData(writer, additionalInfo);

			writer.Write("mode", (int)Mode);
		}

		/// <summary>
		/// Holds a reference back to its description, so the extension always serializes that
		/// description's current state.
		/// </summary>
		private class ShortDescriptionExtension : ITelegramExtension
		{
			private TetraGssiDescription m_parent;

			public ShortDescriptionExtension(TetraGssiDescription parent)
			{
				m_parent = parent;
			}

			public string ExtensionName { get { return "ShortDescription"; } }

			/// <summary>
			/// Marks the extension as not to be stored.
			/// </summary>
			public bool StoreInStorage { get { return false; } }

			public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo? additionalInfo) => m_parent.GetSerializedData(writer, additionalInfo);

			public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo? additionalInfo) => m_parent.GetSerializedObjectName(additionalInfo);
		}
	}
}
